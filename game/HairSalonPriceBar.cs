/*
 * Fills the labels of a price bar in the hair and face restyling shop. Start sets the fixed price
 * caption from the string table, SetSalonCategory writes a header for the chosen category, and
 * SetPrice writes the amount. Every text goes through a property that ignores a missing label, so
 * a prefab that lacks one of these labels still works.
 */
using UnityEngine;

public class HairSalonPriceBar : MonoBehaviour
{
  #region 定数
  public static readonly string RESOURCE_PATH = "ui/HairSalonMenu/HairSalonPriceBar";
  #endregion

  #region SerializeField
  [SerializeField]
  private UILabel m_HeaderLabel;  // ヘッダーのラベル

  [SerializeField]
  private UILabel m_TypeNameLabel;  // 毎回交換されるボタン上のラベル

  [SerializeField]
  private UILabel m_PriceNameLabel;  // 「価格：」のラベルを格納

  [SerializeField]
  private UILabel m_PriceLabel;  // 毎回交換される価格のラベル

  [SerializeField]
  private UILabel m_ItemNoticeLabel;  // 特典アイテムあり表記
  #endregion

  #region プロパティ
  public string HeaderText
  {
      // The getter returns string.Empty instead of throwing when the label is unassigned. The
      // other text properties below follow the same pattern.
      get { return m_HeaderLabel != null ? m_HeaderLabel.text : string.Empty; }
      set { if (m_HeaderLabel != null) { m_HeaderLabel.text = value; } }
  }

  public string TypeNameText
  {
      get { return m_TypeNameLabel != null ? m_TypeNameLabel.text : string.Empty; }
      set { if (m_TypeNameLabel != null) { m_TypeNameLabel.text = value; } }
  }

  public string PriceNameText
  {
      get { return m_PriceNameLabel != null ? m_PriceNameLabel.text : string.Empty; }
      set { if (m_PriceNameLabel != null) { m_PriceNameLabel.text = value; } }
  }

  public string PriceText
  {
      get { return m_PriceLabel != null ? m_PriceLabel.text : string.Empty; }
      set { if (m_PriceLabel != null) { m_PriceLabel.text = value; } }
  }

  public string ItemNoticeText
  {
      get { return m_ItemNoticeLabel != null ? m_ItemNoticeLabel.text : string.Empty; }
      set { if (m_ItemNoticeLabel != null) { m_ItemNoticeLabel.text = value; } }
  }

  /// <summary>
  /// Toggles only the label component's enabled flag, so the notice text stays set while hidden.
  /// Reads false when no label is assigned.
  /// </summary>
  public bool ItemNoticeLabelEnable
  {
      get { return m_ItemNoticeLabel != null ? m_ItemNoticeLabel.enabled : false; }
      set { if (m_ItemNoticeLabel != null) { m_ItemNoticeLabel.enabled = value; } }
  }
  #endregion

  #region MonoBehaviourメソッド
  public void Start()
  {
    PriceNameText = StringTable.GetStringTable(StringTable.TableData.CharMake_Price);
  }
  #endregion

  #region 値設定処理
  public void SetSalonCategory(HairSalonMenu.SalonCategory salonCategory)
  {
    // Categories not listed here leave the previous header text unchanged.
    switch (salonCategory)
    {
    case HairSalonMenu.SalonCategory.HairType:
      HeaderText = "■" + StringTable.GetStringTable(StringTable.TableData.CharMake_HairType);
      break;
    case HairSalonMenu.SalonCategory.HairColor:
      HeaderText = "■" + StringTable.GetStringTable(StringTable.TableData.CharMake_HairColor);
      break;
    case HairSalonMenu.SalonCategory.FaceType:
        HeaderText = "■" + StringTable.GetStringTable(StringTable.TableData.CharMake_FaceType);
        break;
    case HairSalonMenu.SalonCategory.SkinColor:
        HeaderText = "■" + StringTable.GetStringTable(StringTable.TableData.CharMake_SkinColor);
        break;
    }
  }

  public void SetPrice(int price)
  {
    // Only -1 is treated as no price and shows "---". Any other value, including 0 or other
    // negatives, gets a G suffix; for example, 1500 becomes "1500G".
    PriceText = price != -1 ? price.ToString() + "G" : "---";
  }

  #endregion
}
