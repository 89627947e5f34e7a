/*
 * Shows one salon choice as a list row, with its name and, for colors, a swatch. SetSalonElement
 * looks the entry up in HairSalonMenu by category and ID, writes its name, and paints the name
 * yellow when the ID equals the avatar's original hair, hair color, face or skin ID. ChangeColor
 * swaps the background between the selected and unselected frames, and Idx holds a row number set
 * from outside.
 */
using UnityEngine;

public class HairSalonBar : MonoBehaviour
{	
    #region Serealizable Field
    [SerializeField]
    UILabel _nameLabel;        // 名前

    [SerializeField]
    UISprite _backSprite;      // 背景

    [SerializeField]
    UISprite _colorSprite;     // 色テクスチャ
    #endregion
    
    #region Field
    private int m_BarIdx;
    /// <summary>
    /// Null until SetSalonElement receives an element; Awake clears it through ResetInfo.
    /// </summary>
    private IHairSatonTypeElement m_SalonElement;
    #endregion

    #region Property
    UILabel nameLabel
    {
        get { return _nameLabel; }
    }
    
    UISprite backSprite
    {
        get { return _backSprite; }
    }

    UISprite colorSprite
    {
        get { return _colorSprite; }
    }
    
    public IHairSatonTypeElement SalonElement
    {
        get { return this.m_SalonElement; }
    }
    #endregion
	#region Method

    /// <summary>
    /// 表示名称変更
    /// </summary>
    /// <param name="salonCategory">カテゴリ</param>
    /// <param name="element">対象要素</param>
    public void SetSalonElement(HairSalonMenu.SalonCategory salonCategory, IHairSatonTypeElement element)
    {
        this.m_SalonElement = element;
        // A null element returns early and leaves the name, colors and swatch as they were last
        // drawn.
        if (this.m_SalonElement == null)
        {
            return;
        }

        bool isCurrent = false;
        string nameStr = string.Empty;
        // The swatch stays clear for hair types and face types, so only the two color categories
        // show one.
        Color iconColor = Color.clear;

        // A category outside these four gives an empty name in white with a clear swatch.
        switch (salonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                var hairType = HairSalonMenu.GetHairTypeInfo(element.ID);
                // PlayerController.inst and its avatar are used without a null check, so a player
                // must exist before bars are filled.
                isCurrent = (hairType.id == PlayerController.inst.GetAvatar.hair_id_org);
                nameStr = hairType.name;
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                var hairColor = HairSalonMenu.GetHairColorInfo(element.ID);
                isCurrent = (hairColor.id == PlayerController.inst.GetAvatar.hair_color_id_org);
                nameStr = hairColor.name;
                iconColor = hairColor.color;
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                var facetype = HairSalonMenu.GetFaceTypeInfo(element.ID);
                isCurrent = (facetype.id == PlayerController.inst.GetAvatar.face_id_org);
                nameStr = facetype.name;
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                var skinColor = HairSalonMenu.GetSkinColorInfo(element.ID);
                isCurrent = (skinColor.id == PlayerController.inst.GetAvatar.body_color_id_org);
                nameStr = skinColor.name;
                iconColor = skinColor.color;
                break;
        }

        nameLabel.text = nameStr;
        nameLabel.color = isCurrent ? Color.yellow : Color.white;
        colorSprite.color = iconColor;
    }

    /// <summary>
    /// 表示名称変更
    /// </summary>
    /// <param name="salonCategory">カテゴリ</param>
    /// <param name="id">対象ID</param>
    public void SetSalonElement(HairSalonMenu.SalonCategory salonCategory, int id)
    {
        // Draws the row in the same way as the element overload but from a raw ID, and stores no
        // element, so SalonElement keeps whatever it held before.
        bool isCurrent = false;
        string nameStr = string.Empty;
        Color iconColor = Color.clear;

        switch (salonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                var hairType = HairSalonMenu.GetHairTypeInfo(id);
                isCurrent = (hairType.id == PlayerController.inst.GetAvatar.hair_id_org);
                nameStr = hairType.name;
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                var hairColor = HairSalonMenu.GetHairColorInfo(id);
                isCurrent = (hairColor.id == PlayerController.inst.GetAvatar.hair_color_id_org);
                nameStr = hairColor.name;
                iconColor = hairColor.color;
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                var facetype = HairSalonMenu.GetFaceTypeInfo(id);
                isCurrent = (facetype.id == PlayerController.inst.GetAvatar.face_id_org);
                nameStr = facetype.name;
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                var skinColor = HairSalonMenu.GetSkinColorInfo(id);
                isCurrent = (skinColor.id == PlayerController.inst.GetAvatar.body_color_id_org);
                nameStr = skinColor.name;
                iconColor = skinColor.color;
                break;
        }

        nameLabel.text = nameStr;
        nameLabel.color = isCurrent ? Color.yellow : Color.white;
        colorSprite.color = iconColor;
    }

    /// <summary>
    /// バーの番号
    /// </summary>
    public int Idx
    {
        get{ return m_BarIdx;}
        set{ m_BarIdx = value;}
    }

    // Awake
    void Awake()
    {
        // Starts each bar with no element.
        this.ResetInfo();
    }

    /// <summary>
    /// 背景の色を変更
    /// </summary>
    /// <param name="isSelect"></param>
    public void ChangeColor(bool isSelect)
    {
        if(isSelect)
        {
            // A selected bar switches to the white frame tinted translucent green (alpha 80 of
            // 255), and an unselected bar goes back to the black frame with no tint.
            this.backSprite.spriteName = "windowFrameWhite";
            this.backSprite.color = new Color32(84, 255, 0, 80);
        }
        else
        {
            this.backSprite.spriteName = "windowFrameBlack";
            this.backSprite.color = new Color32(255, 255, 255, 255);
        }
    }

    // 情報を削除
    public void ResetInfo()
    {
        // Only the element is cleared; the name, colors and swatch stay as last drawn.
        this.m_SalonElement = null;
    }
    #endregion
}
