/*
 * Builds a crafting-category list for the current shop and opens the matching sub-window when the
 * player confirms. Start loads learned skills in skill mode, then runs Init. Init reads the server
 * time, filters the recipe table into open recipe numbers, groups them by category name, builds
 * one bar per category plus optional special bars, and reselects the stored index. Selecting a bar
 * fills the recipe label. The Enter button branches on selectCategoryIndex, which holds either a
 * position in categoryNames or one of the special category constants. Sub-windows that report a
 * reload call PanelInit and then rerun Init.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CreateCategoryWindow : UiPanelControl
{
    /// <summary>
    /// Bar index for the weapon-customization bar, in place of a list position. CategorySelect and
    /// OnClickTask test for it before they index categoryNames, so it must never equal a real
    /// category position.
    /// </summary>
    private const int CUSTOM_CAT_NO = 9999999;
    /// <summary>
    /// Holds the name of CategorySelect and is handed to each bar with this window's GameObject, so
    /// it has to stay equal to that method's name.
    /// </summary>
    private const string SELECT_METHOD_NAME = "CategorySelect";
    private const string ICON_NAME = "cr_skill5";
    private const float WINDOW_HALF_SIZE = 200;
    /// <summary>
    /// The weapon-custom and recycle bars are added only while CreateWindowManager.EventNo equals
    /// this value.
    /// </summary>
    private const int ADD_WEAPON_CUSTOM_EVENT_NO = 1;

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel EnterLabel;
    [SerializeField]
    private UILabel CloseLabel;
    [SerializeField]
    private UIGrid Grid;
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;
    /// <summary>
    /// PanelInit restores this position and clip range to the category panel. The select methods
    /// restore the same clip range to the recipe panel.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 15, 0);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 410, 400);
    private readonly Vector3 DEFAULT_RECIPE_PANEL_POS = new Vector3(-15, -40, 0);
    /// <summary>
    /// Grey tint for the Enter label and background when no category exists and the button is
    /// disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x79, 0x79, 0x79, 255);
    private Color enterLabelColor;
    private Color enterBackColor;

    /// <summary>
    /// Each bar's index is its position in this list, so the list is sorted in CategoryAdd before
    /// CreateBar reads it. Every name here also has an entry in CategoryLists.
    /// </summary>
    private List<string> categoryNames = new List<string>();
    /// <summary>
    /// Stays empty while a special bar is selected.
    /// </summary>
    private string selectCategoryName = string.Empty;

    /// <summary>
    /// Recipes grouped by category name. CategoryAdd adds the key and the name in categoryNames
    /// together.
    /// </summary>
    private CompactDictionary<string, List<ClientRecipesElement>> CategoryLists;
    private List<CreateItemBar> barList;
    private GameObject barPrefab;

    [SerializeField]
    private GameObject RecipeListWindow;
    [SerializeField]
    private UILabel RecipeCategoryName;
    [SerializeField]
    private UILabel RecipeTitleLabel;
    [SerializeField]
    private UILabel RecipeListLabel;
    [SerializeField]
    private UIPanel RecipeParentPanel;
    [SerializeField]
    private GameObject DetailWindow;

    [SerializeField]
    private GameObject EnterButton;
    [SerializeField]
    private UISlicedSprite EnterButtonBack;

    [SerializeField]
    private GameObject helpBookButton;
    private HelpBookElement helpBookElement;
    /// <summary>
    /// Filled only in skill mode, from the learned and reincarnation-bonus lists. It is read by
    /// IsLearnSkill.
    /// </summary>
    private List<int> LearnSkills;
    /// <summary>
    /// Bar indices for the two recycle bars. They work like CUSTOM_CAT_NO and must also stay clear
    /// of real list positions.
    /// </summary>
    private readonly int AVA_RECYCLE_CAT_NO = 19999999;
    private readonly int AVA_RECYCLE2_CAT_NO = 29999999;
    /// <summary>
    /// Survives a rerun of Init, which reselects it. Each path that reruns Init after a special bar
    /// calls PanelInit first, which resets this to 0, so Init never looks up categoryNames with a
    /// special constant.
    /// </summary>
    private int selectCategoryIndex = 0;

    /// <summary>
    /// Set in Init before filtering, because GetNumRecipesOpenInfo checks each recipe's period
    /// against it.
    /// </summary>
    private System.DateTime m_ServerTime;

    /// <summary>
    /// Created in Awake by SetFocus. CreateBar refreshes its parts, so Awake must run before the
    /// first Init.
    /// </summary>
    private UIFocusableComponent m_FocusCom = null;

    public string GetSelectCategoryName()
    {
        return this.selectCategoryName;
    }

    /// <summary>
    /// Returns true when some learned skill is the same node as skillId (per CompareSkill_Node) and
    /// its skill_level is at least the required one. For example, a required level of 3 passes with
    /// the node learned at level 5 but fails at level 2. An empty LearnSkills returns false.
    /// </summary>
    private bool IsLearnSkill(int skillId)
    {
        SkillItemElement elem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillId);
        for (int cnt = 0; cnt < LearnSkills.Count; cnt++)
        {
            bool ret = GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node(skillId, LearnSkills[cnt]);
            if (ret)
            {
                SkillItemElement learnelem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(LearnSkills[cnt]);
                if (learnelem.skill_level >= elem.skill_level)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the fixed label texts, loads the bar prefab and creates the collections, so that
    /// DeleteBar and Init find them ready. It then resolves the help book and builds the focus
    /// handler.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        enterLabelColor = EnterLabel.color;
        enterBackColor = EnterButtonBack.color;
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2248);
        RecipeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2249);
        EnterLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2250);
        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2251);
        barPrefab = Resources.Load("ui/CreateWindow/CreateItemBar") as GameObject;
        CategoryLists = new CompactDictionary<string, List<ClientRecipesElement>>();
        barList = new List<CreateItemBar>();
        LearnSkills = new List<int>();

        SetHelpBookElement();
        SetFocus();

    }

    /// <summary>
    /// Shows the connect dialog, which Init removes at its end. In skill mode it first waits for
    /// the learned-skill lists; the slot list it receives is not used.
    /// </summary>
    private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
        {
            yield return CommonApi.LerningSkillLoadListStart((skillitem_noS, slot_skillitem_noS, reincarnation_bonus_skillitem_noS) =>
            {
                LearnSkills.AddRange(skillitem_noS);
                LearnSkills.AddRange(reincarnation_bonus_skillitem_noS);
            }, false, false);
        }

        yield return Init();
    }

    private IEnumerator Init()
    {
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2248);

        // Removes the old bars and categories so a rerun of Init rebuilds them instead of adding
        // duplicates.
        this.DeleteBar();
        categoryNames.Clear();
        foreach (var name in categoryNames)
        {
            this.CategoryLists[name].Clear();
        }
        this.CategoryLists.Clear();

        // The server time must be known before the period check in GetNumRecipesOpenInfo.
        yield return CommonApi.GetServerTimeOnLocale((t) =>
        {
            this.m_ServerTime = t;
        });

        // Replaced by the callback, which GetNumRecipesOpenInfo always calls once it finishes.
        var openRecipes = new int[0];
        yield return this.GetNumRecipesOpenInfo((openRecipeNos) =>
        {
            openRecipes = openRecipeNos;
        });
        // CategoryAdd must run first, because CreateBar builds its bars from categoryNames.
        this.CategoryAdd(openRecipes);
        this.CreateBar();

        // With no category, the recipe window is hidden and Enter is disabled and greyed out,
        // though special bars may still be listed.
        if (categoryNames.Count > 0 && CategoryLists[categoryNames[selectCategoryIndex]] != null)
        {
            this.CategorySelect(selectCategoryIndex);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(RecipeListWindow, false);
            EnterButton.GetComponent<Collider>().enabled = false;
            EnterLabel.color = OFF_BUTTON_COLOR;
            EnterButtonBack.color = OFF_BUTTON_COLOR;
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Polls once per frame until the manager reports loading done. It then keeps a recipe only if
    /// all of these hold: it is permitted for the locale; its hide value is above 1; its recipe_no
    /// is not already taken; and, unless it is a skill recipe, it has a positive shop_no equal to
    /// the current shop. The player level must also lie inside the inclusive release range, and the
    /// recipe must be in period at the server time. The result is handed over through the callback.
    /// </summary>
    private IEnumerator GetNumRecipesOpenInfo(System.Action<int[]> opens)
    {
        var result = new List<int>();
        while (!CreateWindowManager.m_inst.LoadEndFlag)
        {
            yield return null;
        }

        var eles = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.elements;
        foreach (var ele in eles)
        {
            if (!ele.isPermitLocale) { continue; }
            if (ele.hide <= 1) { continue; }
            if (result.Contains(ele.recipe_no)) { continue; }
            if (ele.recipeType != ClientRecipesElement.RecipeType.SKILL)
            {
                if (ele.shop_no <= 0) { continue; }
                if (ele.shop_no != CreateWindowManager.Shop_no) { continue; }
            }
            if (ele.releas_level_min > PlayerController.inst.playerStatus.level) { continue; }
            if (ele.releas_level_max < PlayerController.inst.playerStatus.level) { continue; }
            if (!ele.isPeriod(m_ServerTime)) { continue; }

            // 追加条件
            var cInfo = ele.key_material_info;
            // A key material counts only when both the item number and the needed count are
            // positive.
            if (cInfo.item_no <= 0 || cInfo.need_count <= 0)
            {
                // 条件なし＝素材を問わず作成可能
                result.Add(ele.recipe_no);
                continue;
            }

            // Adds stack counts until they reach need_count and stops early once they do. For
            // example, with need_count 5 and stacks of 3 and 4, the total is 3 and then 7, so the
            // recipe passes on the second stack.
            var materials = CreateWindowManager.m_inst.GetMaterialItemsAll(cInfo.item_no, cInfo.item_level, true);
            int total = 0;
            bool enough = false;
            foreach (var material in materials)
            {
                total += material.itemCount;
                if (cInfo.need_count <= total)
                {
                    enough = true;
                    break;
                }
            }
            if (!enough) { continue; }

            result.Add(ele.recipe_no);
        }

        // レシピ順にソートして返す
        result.Sort((left, right) => left - right);
        opens(result.ToArray());
    }

    /// <summary>
    /// Resets the selection to the first category and scrolls the category panel back to its
    /// default. The reload paths call it before Init.
    /// </summary>
    public void PanelInit()
    {
        this.selectCategoryIndex = 0;
        this.selectCategoryName = string.Empty;
        parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /// <summary>
    /// Adds one bar per category, using its list position as the index. With no categories, it adds
    /// a single placeholder bar with index -1. Special bars with constant indices come after. Each
    /// bar gets UIDragPanelContents so that dragging it scrolls the parent draggable panel.
    /// </summary>
    private void CreateBar()
    {
        if (categoryNames.Count > 0)
        {
            for (int i = 0; i < categoryNames.Count; i++)
            {
                GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
                if (bar != null)
                {
                    UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                    content.draggablePanel = this.parentDraggablePanel;
                    CreateItemBar item = bar.GetComponent<CreateItemBar>();
                    item.SetInfo(this.gameObject, SELECT_METHOD_NAME, categoryNames[i], i, WINDOW_HALF_SIZE);
                    item.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                    item.NewLabelEnable(false);
                    barList.Add(item);
                }
            }
        }
        else
        {
            // 一つも発見できてない
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                content.draggablePanel = this.parentDraggablePanel;
                CreateItemBar item = bar.GetComponent<CreateItemBar>();
                item.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2278), -1, WINDOW_HALF_SIZE);
                item.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                item.NewLabelEnable(false);
                barList.Add(item);

            }
        }
        //スキル作成以外 && 武器所持有り && リニューアルイベント中
        if ((CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
            && (this.isWeaponCustomBar()) && (CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO))
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                content.draggablePanel = this.parentDraggablePanel;
                CreateItemBar item = bar.GetComponent<CreateItemBar>();
                item.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2285), CUSTOM_CAT_NO, WINDOW_HALF_SIZE);
                item.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                item.NewLabelEnable(false);
                barList.Add(item);
            }
        }

        // 装備錬金
        if ((CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC) && (CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO))
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                content.draggablePanel = this.parentDraggablePanel;
                CreateItemBar item = bar.GetComponent<CreateItemBar>();
                item.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2294), AVA_RECYCLE_CAT_NO, WINDOW_HALF_SIZE);
                item.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                item.NewLabelEnable(false);
                barList.Add(item);
            }
            ConstElement cEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("AvatarRecycle2AddFlag");
            if (cEle != null && cEle.value[0] == "1")
            {
                //２期リンク
                bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
                if (bar != null)
                {
                    UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                    content.draggablePanel = this.parentDraggablePanel;
                    CreateItemBar item = bar.GetComponent<CreateItemBar>();
                    item.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2296), AVA_RECYCLE2_CAT_NO, WINDOW_HALF_SIZE);
                    item.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                    item.NewLabelEnable(false);
                    barList.Add(item);
                }

            }
        }
        // Lays out the bars only after every one has been added.
        Grid.Reposition();

        // The bars are new objects, so the focus list is rebuilt from barList.
        m_FocusCom.SetParts(this.GetFocusObjList(), true);
    }

    /// <summary>
    /// DestroyImmediate removes the objects at once, whereas Destroy waits until the end of the
    /// frame. As a result, the following CreateBar and Grid.Reposition in the same pass see only
    /// the new bars.
    /// </summary>
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }

    /// <summary>
    /// Called from Init and by the bars through SELECT_METHOD_NAME. Special constants show fixed
    /// text; any other index is treated as a position in categoryNames. Every bar then gets the
    /// index so it can set its background.
    /// </summary>
    private void CategorySelect(int index)
    {
        if (index == CUSTOM_CAT_NO)
        {
            this.selectCategoryIndex = index;
            this.SelectCustomBar();
        }
        else if (index == AVA_RECYCLE_CAT_NO)
        {
            this.selectCategoryIndex = index;
            this.SelectRecycleBar();
        }
        else if (index == AVA_RECYCLE2_CAT_NO)
        {
            this.selectCategoryIndex = index;
            this.SelectRecycle2Bar();
        }
        else if (index < 0)
        {
            this.selectCategoryName = string.Empty;
        }
        else
        {
            this.selectCategoryIndex = index;
            this.selectCategoryName = categoryNames[selectCategoryIndex];
            this.RecipeSetInfo(CategoryLists[selectCategoryName]);
        }

        // 背景色
        foreach (var bar in barList) { bar.BackColorCheck(index); }
        this.SetEnterEnable(index >= 0);
    }

    private void SetEnterEnable(bool enable)
    {
        if (enable)
        {
            CommonUtilBase.SetActiveRecursively(RecipeListWindow, true);
        }
        EnterButton.GetComponent<Collider>().enabled = enable;
        EnterLabel.color = enable ? enterLabelColor : (Color)OFF_BUTTON_COLOR;
        EnterButtonBack.color = enable ? enterBackColor : (Color)OFF_BUTTON_COLOR;
    }

    /// <summary>
    /// Clears the category name, scrolls the recipe panel to its default and shows a fixed text.
    /// The detail collider is enabled only when the label is taller than the detail window minus
    /// 10. For example, a label height of 250 against a window height of 300 gives 250 ≤ 290, so
    /// the collider is disabled.
    /// </summary>
    private void SelectRecycleBar()
    {
        this.selectCategoryName = string.Empty;
        RecipeCategoryName.text = this.selectCategoryName;
        RecipeListLabel.text = string.Empty;
        this.RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        RecipeListLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2295);

        if (RecipeListLabel.relativeSize.y * RecipeListLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10)
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }
    /// <summary>
    /// Same steps as SelectRecycleBar, with the text for the second recycle bar.
    /// </summary>
    private void SelectRecycle2Bar()
    {
        this.selectCategoryName = string.Empty;
        RecipeCategoryName.text = this.selectCategoryName;
        RecipeListLabel.text = string.Empty;
        this.RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        RecipeListLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2297);

        if (RecipeListLabel.relativeSize.y * RecipeListLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10)
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }
    /// <summary>
    /// Same steps as SelectRecycleBar, with the text for weapon customization.
    /// </summary>
    private void SelectCustomBar()
    {
        this.selectCategoryName = string.Empty;
        RecipeCategoryName.text = this.selectCategoryName;
        RecipeListLabel.text = string.Empty;
        this.RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        RecipeListLabel.text = StringTable.GetStringTable(StringTable.TableData.DUMMY_NUMBER_2289);

        if (RecipeListLabel.relativeSize.y * RecipeListLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10)
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Looks up each open recipe and skips missing entries and those with an empty category. The
    /// creation type then decides what stays. Builder mode keeps builder recipes without a usable
    /// skill. Skill mode keeps skill recipes whose skill is learned, or all of them when the debug
    /// flag is set. Evolution mode keeps none, and any other mode keeps everything.
    /// </summary>
    private void CategoryAdd(int[] openRecipes)
    {
        ClientRecipesElement[] eles = new ClientRecipesElement[openRecipes.Length];
        for(int cnt = 0; cnt < openRecipes.Length; cnt++)
        {
            eles[cnt] = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(openRecipes[cnt]);
        }
        foreach (ClientRecipesElement ele in eles)
        {
            if (ele == null || ele.category_name == string.Empty) continue;

            if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC)
            {
                if (ele.recipeType != ClientRecipesElement.RecipeType.BUILDER || (ele.usable_skill > 0)) continue;
            }
            else if  (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
            {
                if (ele.recipeType != ClientRecipesElement.RecipeType.SKILL || (ele.usable_skill == 0) || (!IsLearnSkill(ele.usable_skill) && !ShortCutManager.m_inst.DebugSkillFlag)) continue;
            }
            else if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.Evolution)
            {
                continue;
            }

            // Names are added in first-seen order, and every recipe lands in its name's list.
            if (!categoryNames.Contains(ele.category_name))
            {
                categoryNames.Add(ele.category_name);
                this.CategoryLists.Add(ele.category_name, new List<ClientRecipesElement>());
            }
            this.CategoryLists[ele.category_name].Add(ele);
        }
        // Orders names by their position in the reference list. A name missing from that list gets
        // -1 and moves to the front. For example, with reference [A,B,C], the names [C,A] compare
        // as 2 and 0 and sort to [A,C].
        if (categoryNames.Count >= 2)
        {
            var category_names = (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL) ? GlobalResources.GLOBAL_RESOURCES.clientRecipesData.npc_category_name_list : GlobalResources.GLOBAL_RESOURCES.clientRecipesData.skill_category_name_list;
            categoryNames.Sort((left, right) => (category_names.FindIndex(a => a == left) - category_names.FindIndex(b => b == right)));
        }
    }
    /// <summary>
    /// Resets the recipe panel scroll, fills the label, and then applies the same height test as
    /// SelectRecycleBar to decide whether the detail area takes input.
    /// </summary>
    private void RecipeSetInfo(List<ClientRecipesElement> list)
    {
        RecipeCategoryName.text = this.selectCategoryName;
        RecipeListLabel.text = string.Empty;
        this.RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        this.RecipeListSetting(list);
        if (RecipeListLabel.relativeSize.y * RecipeListLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10)
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Writes one recipe name per line, each prefixed with "・". An empty list leaves the label
    /// empty.
    /// </summary>
    private void RecipeListSetting(List<ClientRecipesElement> list)
    {
        var names = new System.Text.StringBuilder();
        for (int cnt = 0; cnt < list.Count; cnt++)
        {
            names.Append("・").AppendLine(list[cnt].recipe_name);
        }
        RecipeListLabel.text = names.ToString();
    }

    /// <summary>
    /// Takes the help book from the invite entry for RequestWindow, but only when that entry exists
    /// and is enabled. Otherwise the help button is hidden, and OnClickHelpBook does nothing.
    /// </summary>
    private void SetHelpBookElement()
    {
        var elem = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.RequestWindow);

        if (elem != null)
        {
            if (elem.Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(elem.Value.help_book_id);
            }
        }

        //helpBookElementに値が取得できなければオブジェクトを非表示
        if (this.helpBookElement == null)
        {
            helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// OnClickTask never waits, so each branch runs completely within this call.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "EnterButton":
                // Branches on the stored index: the special constants open their own windows, and
                // any other value opens item creation for that category.
                if (this.selectCategoryIndex == CUSTOM_CAT_NO)
                {  //武器カスタム仕事内容選択発動
                    // Whatever result the weapon-type manager returns, the window resets to the
                    // first category and rebuilds.
                    GameObject manager = Instantiate(Resources.Load("ui/CreateWindow/CreateWepTypeManager")) as GameObject;
                    CreateWepTypeManager createWepTypeManager = manager.GetComponent<CreateWepTypeManager>();
                    createWepTypeManager.Init(this.gameObject, result =>
                    {
                        this.PanelInit();
                        this.StartCoroutine(this.Init());
                    });
                }
                //錬金装備追加
                else if (this.selectCategoryIndex == AVA_RECYCLE_CAT_NO)
                {  //錬金装備発動
                    this.ClickAvatarRecycleBar();
                }
                else if (this.selectCategoryIndex == AVA_RECYCLE2_CAT_NO)
                {  //錬金装備発動
                    this.ClickAvatarRecycle2Bar();
                }
                else
                {
                    // This window stays hidden while item selection is open. BACK shows it again
                    // unchanged, RELOAD shows it and rebuilds, and any other result closes the
                    // whole creation window.
                    this.gameObject.SetActive(false);
                    CreateItemSelectWindow.Create(res =>
                    {
                        if (res == GameConstants.WindowResult.BACK)
                        {
                            this.gameObject.SetActive(true);
                        }
                        else if (res == GameConstants.WindowResult.RELOAD)
                        {
                            this.gameObject.SetActive(true);
                            this.PanelInit();
                            this.StartCoroutine(this.Init());
                        }
                        else
                        {
                            CreateWindowManager.m_inst.Delete();
                        }
                    }, CategoryLists[categoryNames[selectCategoryIndex]], this.selectCategoryName);
                }
                break;
            case "CloseButton":
                CreateWindowManager.m_inst.Delete();
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
            default:
                break;
        }
        yield break;
    }

    //錬金装備追加
    private void ClickAvatarRecycleBar()
    {
        // Same result handling as item creation: BACK restores the window, RELOAD rebuilds it, and
        // anything else closes the creation window.
        this.gameObject.SetActive(false);
        var setWindow = AvatarRecycleTopWindow.Create();
        setWindow.WindowAction = res =>
        {
            if (res == GameConstants.WindowResult.BACK)
            {
                this.gameObject.SetActive(true);
            }
            else if (res == GameConstants.WindowResult.RELOAD)
            {
                this.gameObject.SetActive(true);
                this.PanelInit();
                this.StartCoroutine(this.Init());
            }
            else
            {
                CreateWindowManager.m_inst.Delete();
            }
        };
    }

    /// <summary>
    /// Any result brings the window back and rebuilds it from the first category.
    /// </summary>
    private void ClickAvatarRecycle2Bar()
    {
        this.gameObject.SetActive(false);
        WindowManager.Create(result =>
        {
            this.gameObject.SetActive(true);
            this.PanelInit();
            this.StartCoroutine(this.Init());
        }, "ui/AvatarRecycle2/AvatarRecycle2Manager");

    }


    /// <summary>
    /// Hides the window while the help page is shown and shows it again on any result.
    /// </summary>
    private void OnClickHelpBook()
    {
        //初期化時に取得できていればヘルプ画面表示
        if (this.helpBookElement == null) return;

        this.gameObject.SetActive(false);

        var helpWindow = HelpContentExec.Create(res =>
        {
            this.gameObject.SetActive(true);
            return;
        }, this.helpBookElement);
        return;
    }

    /// <summary>
    /// The back key closes the whole creation window, as the Close button does.
    /// </summary>
    public override void OnBackKey()
    {
        CreateWindowManager.m_inst.Delete();
    }

    /// <summary>
    /// Checks the warehouse first and then the bag, returning true on the first unlocked weapon.
    /// With both empty, it returns false.
    /// </summary>
    private bool isWeaponCustomBar() {

        var inventoryItems = CreateWindowManager.m_inst.GetWarehouseItems();

        foreach (var item in inventoryItems)
        {
            var elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            if (!item.locked && elem.itemKind == ItemElement.ItemID.WEAPON)
            {
                return true;
            }
        }
        var bagItems = CreateWindowManager.m_inst.GetBagItems();
        foreach (var item in bagItems)
        {
            var elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            if (!item.locked && elem.itemKind == ItemElement.ItemID.WEAPON)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs in Awake while barList is still empty, so at first only the buttons and the recipe bar
    /// window take focus. Submitting on a bar, matched by object name, moves focus to Enter. Cancel
    /// moves focus to the Close button.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.DEFAULT, this.gameObject);

        m_FocusCom.onSubmitKeyAction = (submitted) =>
        {
            if (submitted != null)
            {
                switch (submitted.name)
                {
                    case "CreateItemBar(Clone)":
                        m_FocusCom.SelectObject(this.EnterButton, false);
                        break;
                    default:
                        break;
                }
            }
        };

        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(CloseLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// Focus order is every bar, then the Enter button, the Close button and the recipe bar window
    /// found by its path. The two buttons are taken as the parents of their labels.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (var item in this.barList)
        {
            list.Add(item.gameObject);
        }

        list.Add(EnterLabel.transform.parent.gameObject);
        list.Add(CloseLabel.transform.parent.gameObject);

        list.Add(transform.Find("RecipeWindow/Disp/BarWindow").gameObject);

        return list;
    }
}
