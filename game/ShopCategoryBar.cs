/*
 * Draws one row of the shop's category list, showing a category name, an item icon and a frame
 * color, and switching between highlighted and plain looks. Awake caches the label and sprite
 * components. Setting Mane replaces the default clothing-slot names with the manager's localized
 * text. Setting Category then builds the label from the item kind and subkind, so Mane must be set
 * first, as ShopCategorySelectWindow does.
 */
using UnityEngine;

public class ShopCategoryBar : MonoBehaviour {

    /// <summary>
    /// The UISlicedSprite on this object is what Select and NonSelect recolor.
    /// </summary>
    [SerializeField]
    private GameObject m_Back;

    [SerializeField]
    private GameObject m_NameLabelObj;
    
    //カテゴリの種類(武器にのみ意味がある)
    private ItemElementBase.NewItemSubKind m_Category;

    //名前のラベル
    private UILabel m_NameLabel;

    //背景の画像
    private UISlicedSprite m_Sprite;

    //アイコン
    [SerializeField]
    private GameObject m_Icon;

    //アイコンのスプライト
    private UISprite m_IconSprite;

    //外枠
    [SerializeField]
    private UISprite m_IconWaku;

    //ウインドウカテゴリー名.
    private string[] CLOTH_NAME = new string[] { "頭", "上半身", "下半身", "装飾品", "宝石" };

    //アイコン外枠の白.
    private readonly string WAKU_WHITE = "waku";

    //アイコン外枠の青.
    private readonly string WAKU_BLUE = "waku_blue";

    //選ばれた時のスプライト.
    private readonly string SELECT_SPRITE_NAME = "windowFrameWhite";

    //選ばれてない時のスプライト.
    private readonly string DEFAULT_SPRITE_NAME = "windowFrameBlack";

    //選ばれた時の色.
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    //選ばれてない時の色.
    private readonly Color DEFAULT_COLOR = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);

    /// <summary>
    /// ShopWindowManager.
    /// </summary>
    private ShopWindowManager m_Mane;

    /// <summary>
    /// カテゴリ情報.
    /// </summary>
    private ShopWindowManager.ShopCategoryInfo m_ShopCategoryInfo;

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake(){
        // Components are cached here, so the Category and Mane setters and SetIconPath fail if
        // they are used before Awake runs.
        m_NameLabel = m_NameLabelObj.GetComponent<UILabel>();
        m_Sprite = m_Back.GetComponent<UISlicedSprite>();
        m_IconSprite = m_Icon.GetComponent<UISprite>();
    }

    /// <summary>
    /// カテゴリ情報.
    /// </summary>
    public ShopWindowManager.ShopCategoryInfo Category
    {
        get
        {
            return m_ShopCategoryInfo;
        }
        set
        {
            // Assigning a category redraws the label and frame at once; the getter returns the
            // stored info unchanged.
            m_ShopCategoryInfo = value;
            SetBarInfo(m_ShopCategoryInfo);
        }
    }
    /// <summary>
    /// 名前.
    /// </summary>
    public UILabel NameLabel
    {
        get
        {
            return m_NameLabel;
        }
    }

    public ShopWindowManager Mane
    {
        get
        {
        	return m_Mane;
        }
        set
        {
        	// Setting the manager also rewrites CLOTH_NAME, so the labels for later Category
        	// assignments use localized text.
        	m_Mane = value;
			// 言語設定.
			SetText();
        }
    }

	/// <summary>
	/// 言語．.
	/// </summary>
	void SetText()
	{
		// Indexes 0 to 3 come from manager text entries 5 to 8, and index 4 comes from the string
		// table.
		CLOTH_NAME[0] = m_Mane.m_TextDict[5];	// label_5 頭.
		CLOTH_NAME[1] = m_Mane.m_TextDict[6];	// label_6 上半身.
		CLOTH_NAME[2] = m_Mane.m_TextDict[7];	// label_7 下半身.
		CLOTH_NAME[3] = m_Mane.m_TextDict[8];	// label_8 装飾品.
        CLOTH_NAME[4] = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Gem);    // 宝石.
	}


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 選ばれた状態にする.
    /// </summary>
    public void Select(){
        m_Sprite.spriteName = SELECT_SPRITE_NAME;
        // SELECT_COLOR is a green tint with alpha 80/255, so the highlighted frame stays partly
        // transparent.
        m_Sprite.color = SELECT_COLOR;
    }

    public void NonSelect(){
        m_Sprite.spriteName = DEFAULT_SPRITE_NAME;
        // DEFAULT_COLOR is fully opaque white, so the frame sprite is drawn untinted.
        m_Sprite.color = DEFAULT_COLOR;
    }

    private void SetBarInfo(ShopWindowManager.ShopCategoryInfo info){
        string cate = string.Empty;
        // Weapon and armor kinds get a white frame, their volume variants get a blue frame with a
        // prefixed label, and any other kind gets a generic label.
        if (info.mainKind == ItemElementBase.NewItemKind.WEAPON)
        {
            // For weapons, subKind is cast to int and used as the weapon category id for the
            // lookup.
            cate = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)info.subKind).weaponCategoryName;
            m_IconWaku.spriteName = WAKU_WHITE;
        }
        else if (info.mainKind == ItemElementBase.NewItemKind.ARMOR)
        {
            // Subkinds outside this excluded set index CLOTH_NAME at value minus one. For example,
            // a subKind whose numeric value is 3 reads CLOTH_NAME[2]. Such values must therefore
            // lie between 1 and 5.
            if(info.subKind != ItemElementBase.NewItemSubKind.GEM && info.subKind != ItemElementBase.NewItemSubKind.NULL &&
                info.subKind != ItemElementBase.NewItemSubKind.ORIGIN &&
                info.subKind != ItemElementBase.NewItemSubKind.SUB_TOOL && info.subKind != ItemElementBase.NewItemSubKind.SUB_OTHER &&
                info.subKind != ItemElementBase.NewItemSubKind.OTHER)
            {
                cate = CLOTH_NAME[(int)info.subKind - 1];
            }
            else if (info.subKind == ItemElementBase.NewItemSubKind.GEM){   cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Gem);   }
            else if (info.subKind == ItemElementBase.NewItemSubKind.NULL){  cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Null);   }
            else if (info.subKind == ItemElementBase.NewItemSubKind.ORIGIN){    cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Origin);   }
            else if (info.subKind == ItemElementBase.NewItemSubKind.SUB_TOOL){ cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_SubTool); }
            else if (info.subKind == ItemElementBase.NewItemSubKind.SUB_OTHER){ cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_SubOther); }
            else if (info.subKind == ItemElementBase.NewItemSubKind.OTHER){ cate = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Other); }
            m_IconWaku.spriteName = WAKU_WHITE;
        }
        else if (info.mainKind == ItemElementBase.NewItemKind.WEAPON_VOL)
        {
            // Volume weapons put text entry 26 on the first line and the weapon category name on
            // the second.
            cate = m_Mane.m_TextDict[26] + "\n" + GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)info.subKind).weaponCategoryName;
            m_IconWaku.spriteName = WAKU_BLUE;
        }
        else if (info.mainKind == ItemElementBase.NewItemKind.ARMOR_VOL)
        {
            // Unlike the ARMOR branch, GEM is not in this exclusion list, so a GEM subkind takes
            // the CLOTH_NAME path at its value minus one.
            if (info.subKind != ItemElementBase.NewItemSubKind.NULL &&
                info.subKind != ItemElementBase.NewItemSubKind.ORIGIN &&
                info.subKind != ItemElementBase.NewItemSubKind.SUB_TOOL && info.subKind != ItemElementBase.NewItemSubKind.SUB_OTHER &&
                info.subKind != ItemElementBase.NewItemSubKind.OTHER)
            {
                // Text entry 27 is placed on a line above the slot name.
                cate = m_Mane.m_TextDict[27] + "\n" + CLOTH_NAME[(int)info.subKind - 1];
            }
            else if (info.subKind == ItemElementBase.NewItemSubKind.NULL){ cate = m_Mane.m_TextDict[27] + "\n" + StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Null);   }
            else if (info.subKind == ItemElementBase.NewItemSubKind.ORIGIN){    cate = m_Mane.m_TextDict[27] + "\n" + StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Origin);   }
            else if (info.subKind == ItemElementBase.NewItemSubKind.SUB_TOOL){ cate = m_Mane.m_TextDict[27] + "\n" + StringTable.GetStringTable(StringTable.TableData.ItemSubKind_SubTool); }
            else if (info.subKind == ItemElementBase.NewItemSubKind.SUB_OTHER){ cate = m_Mane.m_TextDict[27] + "\n" + StringTable.GetStringTable(StringTable.TableData.ItemSubKind_SubOther); }
            else if (info.subKind == ItemElementBase.NewItemSubKind.OTHER){ cate = m_Mane.m_TextDict[27] + "\n" + StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Other); }
            m_IconWaku.spriteName = WAKU_BLUE;
        }
        else
        {
            // Any unhandled main kind shows text entry 24 with a white frame.
            cate = m_Mane.m_TextDict[24];
            m_IconWaku.spriteName = WAKU_WHITE;
        }

        m_NameLabel.text = cate;
    }

    /// <summary>
    /// アイコンのパスを受け取る.
    /// </summary>
    /// <param name="iconPath">アイコンのパス</param>
    public void SetIconPath(string iconPath){
        // The icon's atlas is chosen from the path, and the frame is switched to the same atlas so
        // that the frame's sprite name resolves there.
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, iconPath);
        m_IconWaku.atlas = m_IconSprite.atlas;
    }
}
