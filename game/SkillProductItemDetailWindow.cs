/*
 * Shows the items a recipe can produce and the details of whichever one is selected. Create
 * instantiates the window under the 2D UI root and stores the result callback. Awake has already
 * run at that point, so the bar list and prefab are ready when InfoUpdate builds one bar per item.
 * The first bar is auto-selected. Selecting a bar runs SelectExec, then DetailUpdate fills the
 * detail panel, and DispUpdate switches between the detail panel and the avatar preview. The back
 * button and the back key both report Back through the callback and destroy the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillProductItemDetailWindow : UiPanelControl
{
    /// <summary>
    /// Which right-hand panel is shown. Detail is the default; Preview shows the selected item on
    /// the AvatarPreview.
    /// </summary>
    enum Mode
    {
        Detail,
        Preview,
    }

    [SerializeField]
    private UILabel LeftTitleLabel;
    [SerializeField]
    private UILabel RightTitleLabel;
    [SerializeField]
    private UILabel DetailButtonLabel;
    [SerializeField]
    private UILabel PreviewButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;
    [SerializeField]
    private UISlicedSprite DetailButtonBack;
    [SerializeField]
    private UISlicedSprite PreviewButtonBack;
    [SerializeField]
    private GameObject PreviewButtonObj;
    [SerializeField]
    private UIGrid Grid;
    [SerializeField]
    private UIDraggablePanel ParentDraggablePanel;
    [SerializeField]
    private GameObject DetailModeObj;
    [SerializeField]
    private GameObject DetailWindow;
    [SerializeField]
    private UILabel ItemNameLabel;
    [SerializeField]
    private UILabel ItemEffectLabel;
    [SerializeField]
    private UILabel ItemDetailLabel;
    [SerializeField]
    private UIGrid RankRoot;
    [SerializeField]
    private GameObject PreviewModeObj;
    [SerializeField]
    private AvatarPreview PreviewControl;
    [SerializeField]
    private Camera PreviewCam;
    [SerializeField]
    private UISlicedSprite PreviewBack;
    [SerializeField]
    private Transform itemIconRoot;
   

    /// <summary>
    /// One bar per successfully created product item, in creation order. It also supplies the bars
    /// at the head of the focus list.
    /// </summary>
    List<ProductItemBar> BarList;
    GameObject BarPrefab;
    ItemElement[] productItems = null;
    /// <summary>
    /// Item currently shown. It stays null until the first bar is selected, and InfoUpdate relies
    /// on that to auto-select only the first bar.
    /// </summary>
    ItemElement selectEle = null;
    protected ItemBarCommonParts CommonParts = new ItemBarCommonParts();

    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Handed to every bar as a string together with this GameObject, so it must stay equal to the
    /// name of SelectExec.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";

    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly string SELECT_SPRITE = "windowFrameWhite";
    /// <summary>
    /// Semi-transparent green tint marking the active mode button.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(0x54, 0xFF, 0x00, 0x50);
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x79,0x79,0x79,0xFF);

    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -85f, 0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 450f, 380f);

    /// <summary>
    /// Awake runs during instantiation, before InfoUpdate. Start runs later, after the bars already
    /// exist.
    /// </summary>
    public static SkillProductItemDetailWindow Create(Action<GameConstants.WindowResult> res, ItemElement[] in_productItems, string recipe_name)
    {
        SkillProductItemDetailWindow ret = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/SkillProductItemDetailWindow")
            .GetComponent<SkillProductItemDetailWindow>();

        ret.result = res;

        ret.InfoUpdate(in_productItems, recipe_name);

        return ret;
    }

    private UIFocusableComponent m_FocusCom;

    ItemIcon itemIcon;

    Mode dispMode = Mode.Detail;

    protected override void Awake()
    {
        base.Awake();
        // Must exist before InfoUpdate, which Create calls right after instantiation.
        BarList = new List<ProductItemBar>();

        BarPrefab = (GameObject)Resources.Load("ui/CreateWindow/ProductItemBar");

        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
        DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_SKILL_BUTTON_DETAIL);
        PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_SKILL_BUTTON_PREVIEW);

        CommonParts.GetRankIcon(RankRoot);
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    // Use this for initialization
    void Start()
    {
        // The preview control is moved under the preview-mode object and reset. The camera is then
        // placed at that parent's local position plus the background's local position, with the
        // background's scale. The preview stays hidden until Preview mode is chosen.
        PreviewControl.transform.parent = PreviewModeObj.transform;
        PreviewControl.ResetRootPos();
        PreviewControl.ResetModelTransform();
        PreviewControl.ResetPreviewCamera();
        CommonUtil.SetPreviewCameraSetting(PreviewCam, PreviewControl.transform.parent.transform.localPosition + PreviewBack.transform.localPosition, PreviewBack.transform.localScale);
        CommonUtil.SetActiveRecursively(PreviewModeObj, false);
        PreviewControl.UpdateDefaultCameraLocalPos();
    }

    /// <summary>
    /// Bars are appended to Grid and BarList, and bars already present are not removed here.
    /// </summary>
    public void InfoUpdate(ItemElement[] in_productItems, string recipe_name)
    {
        productItems = in_productItems;
        LeftTitleLabel.text = recipe_name;

        for (int i = 0; i < productItems.Length; i++)
        {
            GameObject g = CommonApiBase.CreatePreUI(BarPrefab, this.Grid.transform);

            // A bar that fails to instantiate is skipped, but the rest still get their index in
            // productItems, so indices keep matching the array.
            if (g != null)
            {
                UIDragPanelContents frag = g.AddComponent<UIDragPanelContents>();
                frag.draggablePanel = this.ParentDraggablePanel;

                ProductItemBar bar = g.GetComponent<ProductItemBar>();
                bar.InfoUpdate(this.gameObject, SELECT_METHOD_NAME, productItems[i], i);
                BarList.Add(bar);

                // Only the first created bar is selected here, because SelectExec sets selectEle
                // and later bars skip this.
                if (selectEle == null)
                {
                    SelectExec(bar);
                }
            }
        }
        // Runs after the loop so the focus list includes every bar.
        SetFocus();
    }

    private void SelectExec(ProductItemBar bar)
    {
        int index = 0;
        // If GetInfos does not invoke the callback, index stays 0 and selectEle keeps its previous
        // value.
        bar.GetInfos((ItemElement ele, int i) => {
            selectEle = ele;
            index = i;
        });

        DetailUpdate(selectEle);

        // Every bar gets the selected index so each one can set its own background.
        foreach (var baritem in BarList)
        {
            baritem.BackColorCheck(index);
        }
    }

    public void DetailUpdate(ItemElement ele)
    {
        selectEle = ele;

        RightTitleLabel.text = ele.jpName;

        ItemNameLabel.text = ele.jpName;

        itemIcon.SetItemInfo(ele);

        // Cleared first so the effect text of the previous item does not remain.
        this.ItemEffectLabel.text = string.Empty;
        this.ItemEffectLabel.text += ItemBagUIManager.ItemEffectGet(ele);

        string desc = ele.jpDescription;
        // A non-empty description gets one newline and the status adds another, giving
        // "desc\n\nstatus". An empty one gives "\nstatus".
        if(desc != string.Empty)
        {
            this.ItemDetailLabel.text = desc + "\n";
        }
        else
        {
            this.ItemDetailLabel.text = string.Empty;
        }

        ItemInfo info = new ItemInfo(0, ele.itemNo, 1);

        this.ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText(ele, info, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData());

        //ボックスコライダのサイズに入らない場合だけドラックを有効化
        if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10f)
        {
            // The detail window's collider (the drag area) is turned on only when the text is
            // taller than the window minus 10. For example, text 300 high in a window scaled 320:
            // 300 <= 310, so the collider stays off.
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }

        CommonParts.SetInfo(ele, false);

        // These kinds cannot be previewed, so the window is forced back to Detail and the preview
        // button is disabled and greyed. For other kinds the current mode is kept, so an open
        // preview restarts with the new item.
        if (ele.itemKind == ItemElement.ItemKind.KIND_WEAPON_TOOL
            || ele.itemKind == ItemElement.ItemKind.KIND_OTHER
            || ele.itemKind == ItemElement.ItemKind.KIND_EXTENTION
            || ele.itemKind == ItemElement.ItemKind.KIND_ITEM
            || (ele.itemKind == ItemElement.ItemKind.KIND_MATERIAL && (ele.itemsubKind == ItemElement.ItemMaterialKind.KIND_INGOT || ele.itemsubKind == ItemElement.ItemMaterialKind.KIND_WOOD)))
        {
            dispMode = Mode.Detail;
            PreviewButtonObj.GetComponent<Collider>().enabled = false;
            PreviewButtonBack.color = OFF_BUTTON_COLOR;
            PreviewButtonLabel.color = OFF_BUTTON_COLOR;
        }
        else
        {
            PreviewButtonObj.GetComponent<Collider>().enabled = true;
            PreviewButtonBack.color = Color.white;
            PreviewButtonLabel.color = Color.white;
        }

        // Runs on every selection so the mode buttons and panels match dispMode.
        DispUpdate();
    }

    private void DispUpdate()
    {
        if (dispMode == Mode.Detail)
        {
            DetailButtonBack.color = SELECT_COLOR;
            DetailButtonBack.spriteName = SELECT_SPRITE;
            PreviewButtonBack.color = PreviewButtonObj.GetComponent<Collider>().enabled ? Color.white : (Color)OFF_BUTTON_COLOR;
            PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

            CommonUtil.SetActiveRecursively(DetailModeObj, true);
            CommonUtil.SetActiveRecursively(PreviewModeObj, false);
        }
        else
        {
            DetailButtonBack.color = Color.white;
            DetailButtonBack.spriteName = NON_SELECT_SPRITE;
            PreviewButtonBack.color = SELECT_COLOR;
            PreviewButtonBack.spriteName = SELECT_SPRITE;

            CommonUtil.SetActiveRecursively(DetailModeObj, false);
            CommonUtil.SetActiveRecursively(PreviewModeObj, true);
            // Called each time Preview is shown, so the model always reflects selectEle.
            PreviewControl.PreviewStart(selectEle);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Matches on GameObject names, so the scene's button objects must keep exactly these
        // names.
        switch (component.name)
        {
            case "DetailButton":
                dispMode = Mode.Detail;
                DispUpdate();
                break;
            case "PreviewButton":
                dispMode = Mode.Preview;
                DispUpdate();
                break;
            case "BackButton":
                result(GameConstants.WindowResult.Back);
                // Destroy is deferred to the end of the frame, unlike the back-key path, which
                // destroys immediately.
                GameObject.Destroy(base.gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        result(GameConstants.WindowResult.Back);
        GameObject.DestroyImmediate(base.gameObject);
    }

    private void SetFocus()
    {
        // Cancel moves focus to the back button instead of closing the window.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        this.m_FocusCom.onCancelKeyAction = () =>
        {
            this.m_FocusCom.SelectObject(this.BackButtonLabel.transform.parent.gameObject,false);
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        var ret = new List<GameObject>();

        foreach (var item in this.BarList)
        {
            ret.Add(item.gameObject);
        }

        // The buttons are the parents of their labels. After the bars come back, detail, preview,
        // then the detail window.
        ret.Add(this.BackButtonLabel.transform.parent.gameObject);
        ret.Add(this.DetailButtonLabel.transform.parent.gameObject);
        ret.Add(this.PreviewButtonLabel.transform.parent.gameObject);
        ret.Add(this.DetailWindow);

        return ret;
    }
}
