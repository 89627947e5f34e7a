/*
 * Offers the dungeon repair item through the shared web item purchase dialog and reports the
 * outcome through the callback given to Create. Create instantiates the prefab, and Init stores
 * the callback, takes the item number from the platform settings, sets the dp_repair situation and
 * starts the base refresh.
 */
using UnityEngine;
using System;

public class DungeonRepairItemBuyDialog : IndividualWebItemBuyDialog
{
    /// <summary> 商品を購入した時の処理 </summary>
    protected override void ItemBuyEnterExec()
    {
        // The dialog hides itself while the confirmation window is open. OK and Closed are passed
        // on unchanged, and any other result becomes Cancel. In every case the dialog destroys
        // itself after reporting.
        gameObject.SetActive(false);
        SecondJobChangeUnlockItemBuyEnterWindow.Create((res) =>
        {
            //もし、ウインドウの結果が購入出来たら、
            if (res == GameConstants.WindowResult.OK)
            {
                m_Result(GameConstants.WindowResult.OK);
                Destroy(gameObject);
            }
            //もし、ウインドウの結果が日数が終わっていたら、
            else if (res == GameConstants.WindowResult.Closed)
            {
                m_Result(GameConstants.WindowResult.Closed);
                Destroy(gameObject);
            }
            else
            {
                m_Result(GameConstants.WindowResult.Cancel);
                Destroy(gameObject);
            }
        }, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
    }

    /// <summary>　処理先初期化 </summary> 
    ///  <param name="res">結果返却先</param>
    protected void Init(Action<GameConstants.WindowResult> res)
    {
        m_Result = res;
        transform.localPosition = new Vector3(0, 0, 0 - 5);
        m_ItemNo = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;
        SetStuetion(ProductSituationCodeType.dp_repair);
        StartCoroutine(InfoUpdate());
    }

    public static DungeonRepairItemBuyDialog Create(Action<GameConstants.WindowResult> res)
    {
        DungeonRepairItemBuyDialog window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/DungeonRepairItemBuyDialog").GetComponent<DungeonRepairItemBuyDialog>();
        window.Init(res);
        return window;
    }
}
