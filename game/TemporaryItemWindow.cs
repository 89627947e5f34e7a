/*
 * Lists the contents of the evolution dungeon's temporary bag, one line per item, in a closable
 * window, and reports back through the callback given to Create. Awake hides the main UI and sets
 * the focus targets, and Start fetches the bag behind a connecting dialog and fills the label.
 * Closing by button or Back key restores the main UI, calls the callback with true and destroys
 * the window. OnDestroy then shows the return-home dialog again if one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 一時倉庫に預けられるアイテムが有る場合に開くウインドウ
/// </summary>
public class TemporaryItemWindow : UiPanelControl
{
    /** タイトルラベル */
    [SerializeField]
    private UILabel TitleLabel;
    /** 閉じるボタンのテキスト*/
    [SerializeField]
    private UILabel CloseButtonLabel;
    /** 獲得したアイテムをテキスト */
    [SerializeField]
    private UILabel ObtainItemLabel;
    /** 獲得したアイテムを表示するウインドウ。*/
    [SerializeField]
    private UISlicedSprite DispWindowSprite;
    /** テキスト */
    [SerializeField]
    private UILabel TextLabel;

    /** コールバック用デリゲート*/
    private System.Action<bool> result;

    /// <summary>
    /// 一時保管庫のアイテムがダンジョン報酬受け取り時に倉庫いっぱいの場合に開くウインドウを生成
    /// $param [in] res コールバック用デリゲート
    /// $return 生成したウインドウの情報
    /// </summary>
    public static TemporaryItemWindow Create(Action<bool> res)
    {
        TemporaryItemWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/TemporaryItemWindow").GetComponent<TemporaryItemWindow>();
        // Both close paths invoke this callback, so it must be set here before the window can be
        // closed.
        window.result = res;
        return window;
    }
    /**
     * @brief 生成
     */
    protected override void Awake()
    {
        base.Awake();

        // The main UI is hidden while this window is open and shown again by both close paths.
        UIManager.MainUIVisible = false;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_TEMPORARY_BAG_TITLE);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_TEMPORARY_ITEM_TEXT);

        SetFocus();
    }

    /**
     * @brief 初期化.
     */
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        // Init fills the label, then enables the window collider, and with it dragging, only when
        // the label height times its y scale is greater than the window sprite's y scale minus 10.
        // For a sprite scale of 300, a label 290 high stays fixed and one 291 high can be dragged.
        yield return Init();
        CommonUtilBase.DeleteConnectDialog();
    }

    /**
     * @brief 初期化.
     * @return 初期化用のコルーチン情報
     */
    public IEnumerator Init()
    {
        //実際に所有しているアイテムの情報取得結果
        InventoryListResponsePacket.Bag[] Bags = new InventoryListResponsePacket.Bag[] { };
        //実際に所有しているアイテムの情報を取得する
        yield return CommonApi.ListupSubBagStart((in_bags, cap) =>
        {
            Bags = in_bags;
        }, InventoryType.EVOLUTION_BAG);
        //アイテム表示ラベルを空にする
        ObtainItemLabel.text = string.Empty;
        //一時保管庫に格納されているアイテムの数だけ回す
        foreach (var info in Bags)
        {
            // Entries with itemNo of zero or less, and items missing from the item master, are
            // left out of the list.
            if (info.itemNo <= 0)
            {
                continue;
            }
            //アイテムの情報を取る
            ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.itemNo);
            //アイテムの情報が取れたら、
            if (element != null)
            {
                //文字を改行して追加
                ObtainItemLabel.text += "・" + element.jpName + " x " + info.itemCount + "\n";
            }
        }
        //表示するアイテムのテキストがウインドウに収まっていたら、
        if ((ObtainItemLabel.relativeSize.y * ObtainItemLabel.transform.localScale.y) <= DispWindowSprite.transform.localScale.y -10)
        {
            //ウインドウはドラッグ出来ないように。
            DispWindowSprite.GetComponent<Collider>().enabled = false;
        }
        else
        {
            //一時倉庫のアイテムの数が多かったら、
            //ウインドウドラッグ出来るように
            DispWindowSprite.GetComponent<Collider>().enabled = true;
        }
    }

    /**
     * @brief 子要素をクリックされた時の処理
     * @param [in] component クリックされたコンポーネント
     */
    public override void OnChildClick(GameObject component)
    {
        if (component.name == "CloseButton")
        {
            ////グローバルメニューボタンを表示する
            UIManager.MainUIVisible = true;
            //閉じるボタンが押された時の処理
            result(true);
            // The callback runs before Destroy, while the window still exists.
            Destroy(this.gameObject);
        }
    }
    /**
     * @brief Backキー押下時の処理
     */
    public override void OnBackKey()
    {
        ////グローバルメニューボタンを表示する
        UIManager.MainUIVisible = true;
        //閉じるボタンが押された時の処理
        result(true);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// This runs on either close path and on any other destruction of the window.
    /// </summary>
    private void OnDestroy()
    {
        ReturnHomePointDialog temp = NetManager.inst.returnHomeDialog;
        if (temp != null)
        {
            temp.SetDialogVisible(true);
        }
    }

    /**
     * @brief フォーカス設定
     */
    void SetFocus()
    {
        //リストの作成
        List<GameObject> objList = new List<GameObject>();
        //アイテム表示ウインドウ
        objList.Add(transform.Find("Disp/BarWindow").gameObject);
        //閉じるボタン
        objList.Add(CloseButtonLabel.transform.parent.gameObject);
        // Focus moves between the item display window and the close button, in that order.
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.IMMEDIATE, this.gameObject);
    }
}
