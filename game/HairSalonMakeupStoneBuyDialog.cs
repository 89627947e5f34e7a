/*
 * Shows the purchase dialog for the hair-salon makeup stone. Create loads the prefab and Init
 * stores the result callback, reads the item number from a constant, sets the hair_salon purchase
 * situation and starts the inherited info update. After a purchase, ItemBuyEnterExec hides this
 * dialog, opens the purchase-result window and passes its outcome on before destroying the dialog.
 */
using UnityEngine;
using System;

/// <summary>
/// ドレスアップ化粧石購入
/// </summary>
public class HairSalonMakeupStoneBuyDialog : IndividualWebItemBuyDialog
{
    /// <summary>
    /// インスタンス作成
    /// </summary>
    /// <param name="res">結果</param>
    /// <returns></returns>
    public static HairSalonMakeupStoneBuyDialog Create(Action<GameConstants.WindowResult> res)
    {
        HairSalonMakeupStoneBuyDialog dialog =
            CommonApiBase.CreateUi(
                GameConstants.UI_ROOT_PATH,
                "ui/HairSalonMenu/HairSalonMakeUpStoneBuyDialog")
            .GetComponent<HairSalonMakeupStoneBuyDialog>();

        dialog.Init(res);
        return dialog;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected void Init(Action<GameConstants.WindowResult> res)
    {
        this.m_Result = res;
        // A z of -5 places the dialog in front of the UI behind it.
        this.transform.localPosition = new Vector3(0, 0, -5);
        // 商品情報を取得
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.HAIR_SALON_MAKEUP_STONE_NO);
        if(element != null)
        {
            // If the constant is missing, m_ItemNo keeps its previous value. A value that is not
            // an integer makes int.Parse throw.
            m_ItemNo = int.Parse(element.value[0]);
        }
        // ドレスアップ化粧石に使用状態をセット
        SetStuetion(ProductSituationCodeType.hair_salon);
        // 表示情報を更新
        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// 購入した後のボタン入力処理
    /// </summary>
    protected override void ItemBuyEnterExec()
    {
        // 本ウインドウを一時的に非表示にする
        this.gameObject.SetActive(false);

        // 購入結果ダイアログ
        HairSalonMakeupStoneBuyEnterWindow.Create((GameConstants.WindowResult res) =>
        {
            // YES and NG pass through unchanged. Every other result becomes OK, including the MAX
            // the result window reports when no item mail is found. Each branch destroys this
            // hidden dialog after calling back.
            if (res == GameConstants.WindowResult.YES)
            {
                // アイテム購入を選択された
                this.m_Result(GameConstants.WindowResult.YES);
                GameObject.Destroy(this.gameObject);
            }
            else if(res == GameConstants.WindowResult.NG)
            {
                // 店に行くを選択された
                this.m_Result(GameConstants.WindowResult.NG);
                GameObject.Destroy(this.gameObject);
            }
            else
            {
                // 閉じる選択された
                this.m_Result(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);
            }
        }, this.m_ProductItem.product_id, this.m_ProductItem.game_id, this.m_ProductItem);
    }
}
