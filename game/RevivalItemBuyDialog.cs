/*
 * Specialises the web item purchase dialog for the revival item. Create instantiates the prefab,
 * and Init stores the result callback, takes the item number from the REVIVAL_ITEM_NO constant and
 * starts the inherited InfoUpdate coroutine. Choosing to buy hides this dialog, opens the quantity
 * window and passes its result on: Other and Back unchanged, anything else as YES, which makes
 * ReturnHomePointDialog show its countdown again.
 */
using System;

/// <summary>自動帰還時のアイテム購入ダイアログ</summary>
public class RevivalItemBuyDialog : IndividualWebItemBuyDialog
{
	/// <summary>
	/// ダイアログを生成する
	/// </summary>
	/// <param name="res">結果コールバック</param>
	public static RevivalItemBuyDialog Create (Action<GameConstants.WindowResult> res)
	{
		RevivalItemBuyDialog d = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/ReturnHomePointDialog/" + "RevivalItemBuyDialog").GetComponent<RevivalItemBuyDialog>();
		d.Init (res);
		return d;
	}
	
	/// <summary>初期化</summary>
	/// <param name="res">結果コールバック</param>
	protected void Init (Action<GameConstants.WindowResult> res)
	{
		this.m_Result = res;
		transform.localPosition = new UnityEngine.Vector3 (0f, 0f, -5f);
		ConstElement revivalItemConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REVIVAL_ITEM_NO);
		if(revivalItemConst != null)
		{
			this.m_ItemNo = int.Parse(revivalItemConst.value[0]);
		}
		
		StartCoroutine (InfoUpdate());
	}
	
	/// <summary>購入アイテム数入力画面へ遷移する</summary>
	protected override void ItemBuyEnterExec ()
	{
		this.gameObject.SetActive (false);
		
		// Every result from the quantity window is reported first and then this hidden dialog is
		// destroyed.
		RevivalItemBuyEnterWindow.Create ((GameConstants.WindowResult res) => 
		{
			if(res == GameConstants.WindowResult.Other)
			{
				// 購入したのでアイテム使用（おそらくは通らない・・・）
				m_Result (GameConstants.WindowResult.Other);
				Destroy(gameObject);
			}
			else if (res == GameConstants.WindowResult.Back)
			{
				m_Result (GameConstants.WindowResult.Back);
				Destroy(gameObject);
			}
			else 
			{
				m_Result (GameConstants.WindowResult.YES);
				Destroy (gameObject);
			}
		}, this.m_ProductItem.product_id, this.m_ProductItem.game_id, this.m_ProductItem);
	}
}
