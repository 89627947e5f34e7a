/*
 * Purchase dialog for the item that unlocks advanced jobs, built on IndividualWebItemBuyDialog.
 * Create instantiates the prefab, and Init picks the product from a constant entry and then starts
 * the base info update. Confirming opens SecondJobChangeUnlockItemBuyEnterWindow and passes its
 * result on.
 */
using UnityEngine;
using System;

public class SecondJobChangeUnlockItemBuyDialog : IndividualWebItemBuyDialog
{
	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>生成したオブジェクト</returns>				
	public static SecondJobChangeUnlockItemBuyDialog Create(Action<GameConstants.WindowResult> res, int unlockJobCnt)
	{
		SecondJobChangeUnlockItemBuyDialog component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SecondJobChangeMenu/SecondJobChangeUnlockItemBuyDialog").GetComponent<SecondJobChangeUnlockItemBuyDialog>();
		component.Init(res, unlockJobCnt);
		return component;
	}

	protected void Init(Action<GameConstants.WindowResult> res, int unlockJobCnt)
	{
		m_Result = res;
		transform.localPosition = new Vector3(0, 0, -5);
		// 商品のIDをここで設定する
		ConstElement data = null;
		data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);
		// value[0] is used for the first unlock (count 0) and value[1] for any later one; with no
		// constant entry, m_ItemNo keeps its prior value.
		if( unlockJobCnt == 0 )
		{
			if (data != null)
			{
				m_ItemNo = int.Parse(data.value[0]);
			}
		}
		else
		{
			if (data != null)
			{
				m_ItemNo = int.Parse(data.value[1]);
			}
		}

		SetStuetion(ProductSituationCodeType.second_job_change);

		StartCoroutine(InfoUpdate());
	}

	protected override void ItemBuyEnterExec()
	{
		gameObject.SetActive(false);
		// The dialog stays hidden while the confirm window is open. EnterSelected and Finish are
		// passed on, any other result is reported as BackSelected, and the dialog is destroyed in
		// every case.
		SecondJobChangeUnlockItemBuyEnterWindow.Create( (res)=>
		{
			if (res == GameConstants.WindowResult.EnterSelected)
			{
				m_Result.Invoke( GameConstants.WindowResult.EnterSelected );
				Destroy (gameObject);
			}
			else if (res == GameConstants.WindowResult.Finish)
			{
				m_Result.Invoke( GameConstants.WindowResult.Finish );
				Destroy (gameObject);
			}
			else 
			{
				m_Result.Invoke( GameConstants.WindowResult.BackSelected );
				Destroy (gameObject);
			}
		}
		, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
