//======================================
//      素材のペットバー
//======================================
using UnityEngine;
using System.Collections.Generic;

public class MaterialPetBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;

    [SerializeField]
    private UILabel m_ExpLabel;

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

    [SerializeField]
    private UILabel m_DescLabel;

    /// <summary>
    /// Filled in Awake from the children of m_RankRoot, all hidden at first. Its count caps how
    /// many stars can show.
    /// </summary>
    private List<UISprite> m_StarIconList; //ペットレアリティ表示リスト   

    private PetsElement m_Element;      //ペット要素データ
    private PetData     m_PetData;      //ペットデータ

    private ItemBarCommonParts commonParts;

    public static readonly string BAR_RES_PATH = "ui/PetWindow/MaterialPetBar";

    public PetsElement Element
    {
        get
        {
            return m_Element;
        }
        // This setter reads m_PetData.st_lv and st_exp, so PetData must be assigned first; the
        // PetData setter does this by storing m_PetData before setting Element. A null element is
        // stored without touching any widget.
        set
        {
            m_Element = value;
            if (m_Element != null)
            {
                //キャラ名
                m_NameLabel.text = m_Element.pet_name + " Lv" + m_PetData.st_lv;

                m_IconSprite.spriteName = m_Element.icon_path;

                //Exp
                PetLevelsElement ple = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(m_Element.exp_table_no, (short)m_PetData.st_lv);
                int retExp = 0;
                if (ple != null)
                {
                    retExp = m_PetData.st_exp + ple.total_exp;
                }
                // Shows material_exp plus a third of (st_exp + total_exp), using integer division
                // and thousands separators. For example, material_exp 100, st_exp 50 and total_exp
                // 250 give 100 + 300/3 = "200 Exp". When no level row is found, only material_exp
                // is shown.
                m_ExpLabel.text = string.Format("{0:#,0} Exp", m_Element.material_exp + (retExp / 3));

                int iconIndex = ItemData.CalcRankIconIndex(m_Element.rank);
                // The number of stars shown is the rank minus the ranks covered by earlier icon
                // tiers. If LankDispMax were 5 and the icon index 1, rank 7 would show 2 stars
                // using LankIconName[1].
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
            // Only a positive pet_no looks up the pet element. Otherwise the labels and stars keep
            // what they last showed, though the key sprite is still updated from lock_flg.
            if (0 < m_PetData.pet_no)
            {
                var elem = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
                Element = elem;
            }

            //鍵
            m_KeySprite.enabled = m_PetData.lock_flg;
        }
    }

    private void Awake()
    {
        // Every star starts hidden, and Element later turns on only the first rareDispCount of
        // them.
        m_StarIconList = new List<UISprite>();
        for (int i = 0; i < m_RankRoot.transform.childCount; i++)
        {
            GameObject go = m_RankRoot.transform.GetChild(i).gameObject;
            UISprite sprite = go.GetComponent<UISprite>();
            m_StarIconList.Add(sprite);
            go.SetActive(false);
        }
        commonParts.GetRankIcon(m_RankRoot, null);
    }

    /// <summary>
    /// 色替え [isSelect]＝選択状態
    /// </summary>
    public void ChangeColor(bool isSelect)
    {
        if (isSelect == true)
        {
            m_ExpLabel.color = m_NameLabel.color = m_KeySprite.color = m_IconWaku.color = m_IconSprite.color = Color.white;
            commonParts.ChangeColor(Color.white);
        }
        else
        {
            m_ExpLabel.color = m_NameLabel.color = m_KeySprite.color = m_IconWaku.color = m_IconSprite.color = Color.grey;
            commonParts.ChangeColor(Color.grey);
        }
    }

    /// <summary>
    /// 使用不可なとき
    /// </summary>
    public void DisableSelect(string reason)
    {
        // Greys out the row and reuses the description label to show why it cannot be picked;
        // EnableSelect hides that label again.
        ChangeColor(false);
        m_DescLabel.enabled = true;
        m_DescLabel.text = reason;
        m_DescLabel.color = Color.cyan;
    }
    /// <summary>
    /// 使用可能になったとき
    /// </summary>
    public void EnableSelect()
    {
        ChangeColor(true);
        m_DescLabel.enabled = false;
    }

    /// <summary>
    /// ペットが存在しないとき
    /// </summary>
    public void NotExist(string desc)
    {
        // Hides the pet widgets and shows only desc. The key stays hidden here whatever lock_flg
        // is.
        EnebleObjct(false);
        m_DescLabel.text = desc;
    }
    /// <summary>
    /// ペットが存在するとき
    /// </summary>
    public void ChangeNormal()
    {
        EnebleObjct(true);
        ChangeColor(true);
        m_DescLabel.color = Color.white;
        // Reassigns the stored data to rerun the PetData setter, which redraws the name, icon,
        // stars and key. This relies on PetData having been set before.
        PetData = m_PetData;
        gameObject.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// 有効化、無効化
    /// </summary>
    private void EnebleObjct(bool enable)
    {
        m_DescLabel.enabled = !enable;
        m_IconSprite.enabled = enable;
        m_IconWaku.enabled = enable;
        // The key shows only when the widgets are enabled and the pet is locked.
        m_KeySprite.enabled = enable & m_PetData.lock_flg;
        m_NameLabel.enabled = enable;
        m_ExpLabel.enabled = enable;
        // This toggles the grid component; when disabling, the star objects are hidden too and
        // Element turns them on again when it redraws.
        m_RankRoot.enabled = enable;
        if (!enable)
        {
            for (int i = 0; i < m_StarIconList.Count; i++)
            {
                m_StarIconList[i].gameObject.SetActive(false);
            }
        }
    }
}
