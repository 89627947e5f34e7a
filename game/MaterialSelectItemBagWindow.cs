/*
 * Lists the player's weapons or armour of one item number as bars in a scrollable NGUI grid, so
 * one can be chosen as a crafting material. Create binds the window to either an NPC or a skill
 * material selection window, and SetInfo rebuilds the bars, skipping ids already chosen for other
 * slots. Picking a bar hides this window and its owner and opens a detail window. When that
 * closes, both windows are shown again, and unless the result is BACK, the owner's MaterialSet
 * receives the slot index, the chosen unique id and the type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialSelectItemBagWindow : UiPanelControl
{
    /// <summary>
    /// Records which array SetInfo last stored, which is also the array SelectExec indexes.
    /// </summary>
    public enum SelectType {
        Weapon,
        Armor,
    }

    /// <summary>
    /// Each bar is given this window's object, this method name and its own index. SelectExec is
    /// the method of that name and takes that index.
    /// </summary>
    private const string SELECT_METHOD_NAME = "SelectExec";
    private const float WINDOW_HALF_SIZE = 200.0f;
    /// <summary>
    /// The scroll position and clip range are restored on every SetInfo, so each new list starts
    /// unscrolled. An NGUI clip range holds the centre x and y, then the width and height.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, -30.0f, 0.0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 430.0f, 400.0f);

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel MessageLabel;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;

    //選んでる武器,防具
    private List<CreateMaterialBar> barList;
    private GameObject barPrefab;

    /// <summary>
    /// Identifies the owner's material slot this list is for. It is sent back with the chosen id.
    /// </summary>
    private int materialIndex;

    private CreateMaterialSelectWindow.WeaponItemInfo[] WeaponItemInfoArray;
    private CreateMaterialSelectWindow.ArmorItemInfo[] ArmorItemInfoArray;

    /// <summary>
    /// Only one of these is set, by whichever Create overload built the window. SelectExec picks
    /// between them using the manager's create type, so the overload used must match that type.
    /// </summary>
    CreateMaterialSelectWindow npcSelectWindow;
    CreateSkillMaterialSelectWindow skillSelectWindow;

    private SelectType selectType;

    public int GetMaterialIndex() {
        return materialIndex;
    }

    public SelectType GetSelectType() {
        return selectType;
    }

    //生成時に呼ぶ
    public static MaterialSelectItemBagWindow Create(CreateMaterialSelectWindow in_selectWindow)
    {
        // Instantiates the window under the shared UI root and records the NPC owner.
        MaterialSelectItemBagWindow window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
        window.npcSelectWindow = in_selectWindow;
        return window;
    }
    //生成時に呼ぶ
    public static MaterialSelectItemBagWindow Create(CreateSkillMaterialSelectWindow in_selectWindow)
    {
        MaterialSelectItemBagWindow window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
        window.skillSelectWindow = in_selectWindow;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        //文言セット
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_CREATE_PANEL_MATERIAL);
        MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_CREATE_PANEL_MATERIAL_MESSAGE);

        // The bar prefab is loaded once here and cloned for each bar.
        barPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateMaterialBar");
        barList = new List<CreateMaterialBar>();
    }

    // 武器 - 情報セット
    public void SetInfo(CreateMaterialSelectWindow.WeaponItemInfo[] array, int in_materialIndex, long[] selectIdArray)
    {
        //バーを削除
        DeleteBar();

        //ドラッグパネルのポジションをデフォルトに戻す
        parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        //ドラッグパネルの表示枠をデフォルトに戻す
        parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // Kept so SelectExec can send the choice back to the same slot.
        materialIndex = in_materialIndex;

        //武器であるとセット
        selectType = SelectType.Weapon;
        // The first entry's master data is looked up and reused for every bar, so the array must
        // not be empty and all its entries must share one item number.
        WeaponItemInfoArray = array;

        //武器確認用
        ItemElement itemExtend = GlobalResources.GLOBAL_RESOURCES.itemData.find(WeaponItemInfoArray[0].bag.itemNo);

        // The loop index is the array index. Skipped entries leave gaps in the bar indices rather
        // than shifting them, so SelectExec can index the stored array directly.
        for (int i = 0; i < WeaponItemInfoArray.Length; i++)
        {
            //既に他の素材に選択中なら、作らない
            if (IsSelecting(WeaponItemInfoArray[i].bag.itemUniqueNo, selectIdArray) == true)
            {
                continue;
            }

            //オブジェクト作成
            GameObject obj = CommonApi.CreatePreUI(barPrefab, Grid.transform);
            if (obj != null)
            {
                // The drag component ties each bar to the scroll panel, so dragging on a bar
                // scrolls the list.
                UIDragPanelContents dragContents = obj.AddComponent<UIDragPanelContents>();
                dragContents.draggablePanel = parentDraggablePanel;

                //コンテンツを取得
                CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();
                bar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.TEXT_SHOP_PANEL_SELL), itemExtend, i, WINDOW_HALF_SIZE);
                barList.Add(bar);

                bar.SetWeaponInfo(WeaponItemInfoArray[i],itemExtend, null);
            }
        }

        // Lays out only the new bars. DeleteBar removed the old ones immediately, so they are no
        // longer children of the grid.
        Grid.Reposition();
    }

    //防具 - 情報セット
    public void SetInfo(CreateMaterialSelectWindow.ArmorItemInfo[] array, int in_materialIndex, long[] selectIdArray)
    {
        //バーを削除
        DeleteBar();

        //ドラッグパネルのポジションをデフォルトに戻す
        parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        //ドラッグパネルの表示枠をデフォルトに戻す
        parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        materialIndex = in_materialIndex;

        //防具であるとセット
        selectType = SelectType.Armor;
        // Mirrors the weapon version, with the armour array and bar setup.
        ArmorItemInfoArray = array;

        //防具確認用
        ItemElement itemExtend = GlobalResources.GLOBAL_RESOURCES.itemData.find(ArmorItemInfoArray[0].bag.itemNo);

        for (int i = 0; i < ArmorItemInfoArray.Length; i++)
        {
            //既に他の素材に選択中なら、作らない
            if (IsSelecting(ArmorItemInfoArray[i].bag.itemUniqueNo, selectIdArray) == true)
            {
                continue;
            }

            //オブジェクト作成
            GameObject obj = CommonApi.CreatePreUI(barPrefab, Grid.transform);
            if (obj != null)
            {
                UIDragPanelContents dragContents = obj.AddComponent<UIDragPanelContents>();
                dragContents.draggablePanel = parentDraggablePanel;

                //コンテンツを取得
                CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();
                bar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.TEXT_SHOP_PANEL_SELL), itemExtend, i, WINDOW_HALF_SIZE);
                barList.Add(bar);

                bar.SetArmorInfo(ArmorItemInfoArray[i], itemExtend, null);
            }
        }

        Grid.Reposition();
    }

    //生成したバーを削除
    private void DeleteBar()
    {
        if (barList != null)
        {
            //生成済みのネームボードを削除
            for (int i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate rather than Destroy, because Destroy would leave the old bars
                // in the grid until the end of the frame, and Reposition would still place them.
                DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }

    //選択時
    private void SelectExec(int index)
    {
        // Both branches hide the owner and this window, then open the detail window for the entry
        // at index in the array that matches the current type.
        if (selectType == SelectType.Weapon)
        {
            if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
            {
                npcSelectWindow.gameObject.SetActive(false);
            } else
            {
                skillSelectWindow.gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
            // The callback shows both windows again in every case. Only a result other than BACK
            // sends the chosen id back.
            MaterialSelectItemDetailWindow.Create((GameConstants.WindowResult res, long uid) => {
                if (res == GameConstants.WindowResult.BACK)
                {
                    this.gameObject.SetActive(true);
                    if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
                    {
                        npcSelectWindow.gameObject.SetActive(true);
                    }
                    else
                    {
                        skillSelectWindow.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.gameObject.SetActive(true);

                    if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
                    {
                        npcSelectWindow.gameObject.SetActive(true);
                        // Passes the chosen unique id to the owner, together with the slot index
                        // and type that SetInfo set.
                        npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
                    }
                    else
                    {
                        skillSelectWindow.gameObject.SetActive(true);
                        skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
                    }
                }
            }, WeaponItemInfoArray[index]);

        }
        else
        {
            if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
            {
                npcSelectWindow.gameObject.SetActive(false);
            }
            else
            {
                skillSelectWindow.gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
            MaterialSelectItemDetailWindow.Create((GameConstants.WindowResult res, long uid) => {
                if (res == GameConstants.WindowResult.BACK)
                {
                    this.gameObject.SetActive(true);
                    if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
                    {
                        npcSelectWindow.gameObject.SetActive(true);
                    }
                    else
                    {
                        skillSelectWindow.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.gameObject.SetActive(true);

                    if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
                    {
                        npcSelectWindow.gameObject.SetActive(true);
                        npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
                    }
                    else
                    {
                        skillSelectWindow.gameObject.SetActive(true);
                        skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
                    }
                }
            }, ArmorItemInfoArray[index]);
        }

        //背景色切り替え
        foreach (var bar in barList)
        {
            // Runs right after the detail window opens. Each bar compares its own index with the
            // chosen one to set its background.
            bar.BackColorCheck(index);
        }
    }

    //他の素材に選択されてるかどうか
    private bool IsSelecting(long in_id, long[] array)
    {
        // The array must be non-null, because foreach over null throws.
        foreach (var id in array)
        {
            if (id == in_id)
            {
                return true;
            }
        }
        return false;
    }

    public List<GameObject> GetFocusObjList()
    {
        // Returns the bar objects in creation order, which is also display order. Entries skipped
        // by SetInfo have no bar and do not appear.
        List<GameObject> list = new List<GameObject>();

        foreach (var bar in barList)
        {
            list.Add(bar.gameObject);
        }

        return list;
    }
}
