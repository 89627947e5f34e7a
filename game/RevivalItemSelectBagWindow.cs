/*
 * Lists the given revival items as draggable bars, shows the selected item's name, icon,
 * description and status in a detail pane, and returns the choice through a callback. Create
 * instantiates the window, calls Init to store the list, initial selection and callback, then sets
 * the owning dialog and the mode. Awake loads the bar prefab and registers focus with only the two
 * buttons, since no bars exist yet. Start runs after Create has filled the fields; it builds the
 * bars and refreshes the focus list. Enter returns the current selection, while close and back
 * return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 携行リスト選択ウィンドウ.
/// </summary>
public class RevivalItemSelectBagWindow : UiPanelControl
{
    [SerializeField]
    private UILabel BagTitleLabel;      // 携行リストタイトルラベル
    [SerializeField]
    private UILabel CloseButtonLabel;   // 戻るボタンラベル
    [SerializeField]
    private UIGrid m_Grid;              // 携行リスト格納グリッド
    [SerializeField]
    private UIDraggablePanel m_ParentDraggablePanel;    // 親のパネル
    [SerializeField]
    private UILabel DetailTitleLabel;   // 詳細情報タイトルラベル
    [SerializeField]
    private UILabel EnterButtonLabel;   // 決定ボタンラベル
    [SerializeField]
    private UILabel ItemDetailLabel;    // アイテム詳細内容
    [SerializeField]
    private UILabel ItemNameLabel;      // アイテム名
    [SerializeField]
    private UISprite ItemTexture;       // アイテム画像
    [SerializeField]
    private UIPanel DetailParentPanel;  // 詳細情報親パネル
    [SerializeField]
    private GameObject DetailWindowObj; // 詳細情報窓
    [SerializeField]
    private UISprite FrameTexture;      // アイコンのフレーム

    /// <summary>
    /// Bars in creation order. SelectExec recolours only the bars already added, and
    /// GetFocusObjList uses this order for vertical focus.
    /// </summary>
    List<RevivalItemBar> barList;       // 携行リストバーリスト

    GameObject barPrefab;               // バー生成プレハブ

    /// <summary>
    /// Handed as a string, together with this object, to every bar, so it must keep matching the
    /// SelectExec method name.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec"; // バークリックによるコールバックメソッド名

    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-12.5f, -55.0f, 0.0f);	// デフォルトのパネルの場所
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 450.0f, 320.0f);	// デフォルトのパネルの大きさ

    /// <summary>
    /// Set by Init and enumerated in Start without a null check, so Create must receive a non-null
    /// array. An empty array yields no bars and no selection.
    /// </summary>
    private InventoryListResponsePacket.Bag[] revivalItems; // 初期化設定用デフォルト所持リスト

    /// <summary>
    /// Stays as passed when the list is empty or the initial item is not in it; in that case the
    /// detail pane is not filled.
    /// </summary>
    private InventoryListResponsePacket.Bag? selectItem;  // 初期選択アイテム

    private RevivalItemUseDialog dialog;    // 復活アイテム使用先ダイアログ

    private System.Action<InventoryListResponsePacket.Bag?> result; // 結果通知

    private UIFocusableComponent m_FocusCom;            // フォーカス管理コンポーネント

    Mode numMode    = Mode.Normal;          // 携行リスト選択モード

    public enum Mode
    {
        Normal,     // 通常モード
        Revival,    // 復活アイテムモード
    }

    /// <summary>
    /// インスタンス化処理.
    /// </summary>
    /// <param name="res">結果通知</param>
    /// <param name="in_revivalItems">初期化設定用のアイテム携行リスト</param>
    /// <param name="in_selectItem">初期選択状態にするアイテムの情報</param>
    public static RevivalItemSelectBagWindow Create(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem, RevivalItemUseDialog in_dialog, Mode mode)
    {
        var recoveryConfirm = CommonApiBase.CreateUi
        (
            GameConstants.STATIC_UI_ROOT_PATH + "/GameSystemPanel/AnchorCenter",
            "ui/ReturnHomePointDialog/RevivalItemSelectBagWindow"
        ).GetComponent<RevivalItemSelectBagWindow>();

        recoveryConfirm.Init(res, in_revivalItems, in_selectItem);
        recoveryConfirm.dialog = in_dialog;
        recoveryConfirm.numMode = mode;

        return recoveryConfirm;
    }

    private void Init(Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag? in_selectItem)
    {
        result = res;
        revivalItems = in_revivalItems;
        selectItem = in_selectItem;

        BagTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_195); // 専用アイテム携行リスト
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_0);

        DetailTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_215);

        EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_3);
    }

    /// <summary>
    ///  初期化処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        barPrefab = (GameObject)Resources.Load("ui/ReturnHomePointDialog/RevivalItemBar");

        barList = new List<RevivalItemBar>();

        SetFocus();
    }

    private void Start()
    {
        if (null != barPrefab)
        {

            foreach (var recoveryItem in revivalItems)
            {
                GameObject newObject = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);

                if (null != newObject)
                {
                    var dragContents = newObject.AddComponent<UIDragPanelContents>();
                    dragContents.draggablePanel = m_ParentDraggablePanel;

                    var bar = newObject.GetComponent<RevivalItemBar>();
                    bar.SetInfo(gameObject, SELECT_METHOD_NAME, recoveryItem);

                    barList.Add(bar);

                    // With no initial selection the first bar is selected: SelectExec stores it in
                    // selectItem, so later bars take the HasValue branch and are compared by
                    // unique number. Example: items A, B, C with none preselected selects A; with
                    // B preselected only B is selected.
                    if (!selectItem.HasValue)
                    {
                        SelectExec(recoveryItem);
                    }
                    else if (selectItem.HasValue)
                    {
                        if (selectItem.Value.itemUniqueNo == recoveryItem.itemUniqueNo)
                        {
                            SelectExec(recoveryItem);
                        }
                    }
                }
            }

            m_Grid.Reposition();
        }

        // フォーカスを設定
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
    {
        // In Revival mode, once the owning dialog has been destroyed (Unity's null comparison),
        // this window closes without invoking result.
        if(numMode == Mode.Revival && dialog == null)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 選択処理.
    /// </summary>
    /// <param name="inBag">選択された携行リスト情報</param>
    private void SelectExec(InventoryListResponsePacket.Bag inBag)
    {
        selectItem = inBag;

        // バーの背景色更新
        foreach (RevivalItemBar bar in barList)
        {
            // Every bar created so far receives the selected unique number so that each one can
            // set its own background.
            bar.BackColorCheck(inBag.itemUniqueNo);
        }

        // 詳細情報更新
        SetDetailInfo();
    }

    /// <summary>
    /// 詳細情報の更新処理.
    /// </summary>
    private void SetDetailInfo()
    {
        // アイテム情報取得
        ItemElement iEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectItem.Value.itemNo);

        ItemNameLabel.text = iEle.jpName;

        // アイテム画像取得
        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, iEle.iconPath);
        FrameTexture.atlas = ItemTexture.atlas;

        // アイテムの説明
        String description = String.Empty;
        string iItemDescription = iEle.jpDescription;
        // A non-empty description is wrapped in newlines; an empty one adds nothing, so the text
        // then starts with the newline before the status. Example: a description "Revives" gives a
        // newline, "Revives", two newlines, then the status text.
        if (iItemDescription != String.Empty)
        {
            description = "\n" + iItemDescription + "\n";
        }
        else
        {
            description = iItemDescription;
        }

        // ステータス
        description += ("\n" + ItemBagUIManager.ItemStatusText(iEle));
        ItemDetailLabel.text = description;

        // パネルのデフォルトの大きさ設定
        DetailParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
        DetailParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // Dragging is enabled only when the label's scaled height exceeds the window's height
        // minus 10. Example: for a window scaled to 320 the limit is 310, so a 300-high text stays
        // fixed while a 400-high text can be dragged.
        if ((ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y) <= (DetailWindowObj.transform.localScale.y - 10.0f))
        {
            // 表示がウィンドウに対して狭い場合はドラックしない
            DetailWindowObj.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // 表示がウィンドウに対して広い場合はドラック出来るようにする
            DetailWindowObj.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// 表示されているコンポーネントのクリックイベント. (オーバーライド用)
    /// </summary>
    /// <param name="component">クリックされたコンポーネント</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "EnterButton":
                // 決定
                result(selectItem);
                Destroy(gameObject);
                break;
            case "CloseButton":
                // 戻る
                result(null);
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 戻るボタン操作(オーバーライド).
    /// </summary>
    public override void OnBackKey()
    {
        // 戻る
        result(null);
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカス設定.
    /// </summary>
    private void SetFocus()
    {
        // フォーカス対象物作成と設定
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                gameObject);
    }

    /// <summary>
    /// フォーカスセットパーツ取得.
    /// </summary>
    /// <returns>フォーカスセットパーツ</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        foreach (var bar in barList)
        {
            ret.Add(bar.gameObject);
        }

        // The buttons are reached as the parents of their labels and follow the bars in focus
        // order, with close before enter.
        ret.Add(CloseButtonLabel.transform.parent.gameObject);
        ret.Add(EnterButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
