//==============================
//          ペットのバー
//==============================
using UnityEngine;
using System;
using System.Collections.Generic;

public class PetBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;

    [SerializeField]
    private UILabel m_LvLabel;

    [SerializeField]
    private UILabel m_TakingLabel;

    [SerializeField]
    private UISprite m_IconSprite;

    [SerializeField]
    private UISprite m_IconWaku;

    [SerializeField]
    private UISprite m_KeySprite;

    [SerializeField]
    private UISprite m_BackSprite;

    [SerializeField]
    private UIGrid m_RankRoot;

    /// <summary>
    /// Filled in Awake from m_RankRoot's children, all hidden at first. ChangeNoneBar hides them
    /// all, and Element turns on the first rareDispCount.
    /// </summary>
    private List<UISprite> m_StarIconList;  //ペットレアリティ表示リスト   


    private PetsElement m_Element;      //ペット要素データ
    private PetData     m_PetData;      //ペットデータ

    public static readonly string BAR_RES_PATH = "ui/PetWindow/PetBar";

    public UILabel LvLabel
	{
		get{ return m_LvLabel; }
		set{ m_LvLabel = value; }
	}

	public UILabel TakingLabel
	{
		get{ return m_TakingLabel; }
		set{ m_TakingLabel = value; }
	}

	public UISprite IconSprite
	{
		get{ return m_IconSprite; }
		set{ m_IconSprite = value; }
	}

	public UISprite KeySprite
	{
		get{ return m_KeySprite; }
		set{ m_KeySprite = value; }
	}

	public PetsElement Element
    {
        get
        {
            return m_Element;
        }
        // A null element is stored without changing any widget. The level is not drawn here; the
        // PetData setter puts it in m_LvLabel.
        set
        {
            m_Element = value;
            if (m_Element != null)
            {
                //ペット名
                m_NameLabel.text = m_Element.pet_name;
                
                m_IconSprite.spriteName = m_Element.icon_path;

                int iconIndex = ItemData.CalcRankIconIndex(m_Element.rank);
                // The number of stars shown is the rank minus the ranks covered by earlier icon
                // tiers, and all of them use that tier's icon from LankIconName. Stars beyond the
                // list's length are never shown.
                int rareDispCount = m_Element.rank - (ItemData.LankDispMax * iconIndex);

                //表示
                for (int i = 0; i < m_StarIconList.Count; i++)
                {
                    if (i < rareDispCount)
                    {
                        m_StarIconList[i].gameObject.SetActive(true);
                        m_StarIconList[i].enabled = true;
                        m_StarIconList[i].spriteName = ItemData.LankIconName[iconIndex];
                    }
                    else
                    {
                        m_StarIconList[i].gameObject.SetActive(false);
                        m_StarIconList[i].enabled = false;
                    }
                }
            }
        }
    }
    //ペットデータ登録
    public PetData PetData
    {
        get
        {
            return m_PetData;
        }
        set
        {
            m_PetData = value;
            // A pet_no of 0 or less only stores the data, so the name, icon, stars, key, level and
            // equip label keep whatever they showed before.
            if (0 < m_PetData.pet_no)
            {
                var elem = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
                Element = elem;
                //鍵
                KeySprite.enabled = m_PetData.lock_flg;
                //ペットレベル
                m_LvLabel.text = string.Format("Lv{0}", m_PetData.st_lv);

                // 装備中なら、その旨を表示
                if ( m_PetData.taking_mode != 0 && m_PetData.taking_character_no > 0 && CharacterSelectWindow.m_ChrListResPacket != null )
				{
                    // ペット装備状態ラベルはないかもで、エラーだすってことは装備中とかいらない
                    if( m_TakingLabel != null )
                    {
                        m_TakingLabel.enabled = true;
                        m_TakingLabel.text = String.Format( StringTable.GetStringTable( StringTable.TableData.UNEQUIP_CHARA_HINT ), CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo( m_PetData.taking_character_no ) );
                    }
				}
				else
				{
					if( m_TakingLabel != null )
					{
                        m_TakingLabel.enabled = false;
                    }
                }
            }
        }
    }
    
    private void Awake()
    {
        m_StarIconList = new List<UISprite>();
        // Collects each child of m_RankRoot as a star sprite and hides it, so no star shows until
        // Element sets a rank.
        for (int i = 0; i < m_RankRoot.transform.childCount; i++)
        {
            GameObject go = m_RankRoot.transform.GetChild(i).gameObject;
            UISprite sprite = go.GetComponent<UISprite>();
            m_StarIconList.Add(sprite);
            go.SetActive(false);
        }
    }

    /// <summary>
    /// 色替え [isSelect]＝選択状態
    /// </summary>
    public void ChangeColor(bool isSelect)
    {
        if (isSelect == true)
        {
            m_BackSprite.spriteName = "windowFrameWhite";
            // Selected rows use the white frame tinted green at alpha 80 of 255, while unselected
            // rows use the black frame with no tint.
            m_BackSprite.color = new Color32(84,255,0,80);
        }
        else
        {
            m_BackSprite.spriteName = "windowFrameBlack";
            m_BackSprite.color = Color.white;
        }
    }

    /// <summary>
    /// ペットが無いよ(alphaをいじるとStarIconの色が変わっちゃうので、直接非表示にする)
    /// </summary>
    public void ChangeNoneBar(string msg)
    {
        // The icon's sprite name is set even though the icon is disabled below. The collider is
        // turned off so the empty row no longer receives clicks.
        m_IconSprite.spriteName = "skill";
        m_NameLabel.text = msg;
        m_LvLabel.enabled = false;
        m_IconWaku.enabled = false;
        m_KeySprite.enabled = false;
        IconSprite.enabled = false;
        gameObject.GetComponent<Collider>().enabled = false;
        foreach (UISprite icon in m_StarIconList)
        {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 非表示中のwidgetを再表示
    /// </summary>
    public void ChangeNormal()
    {
        // Re-enables the widgets and collider and clears the name and icon, but shows no stars or
        // pet data; setting PetData afterwards redraws them.
        m_IconSprite.spriteName = "skill";
        m_NameLabel.text = string.Empty;
        m_LvLabel.enabled = true;
        m_IconWaku.enabled = true;
        m_KeySprite.enabled = true;
        IconSprite.enabled = true;
        gameObject.GetComponent<Collider>().enabled = true;
    }
}
