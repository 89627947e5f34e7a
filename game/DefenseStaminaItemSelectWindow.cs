/*
 * Lets the player pick one recovery bag from a scrolling list and hands it back through a
 * callback. Init supplies the bags, which CreateBar merges by itemNo into one bar each,
 * preselecting the first. Clicking a bar moves the highlight and updates the icon, name and
 * description. Awake must already have run, because it creates the bar list and the focus
 * component that Init uses. The callback receives (true, bag) from OK or (false, null) from back,
 * and the window then destroys itself, which is what the caller waits for.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DefenseStaminaItemSelectWindow : UiPanelControl {

  #region properties

  private List<InventoryListResponsePacket.Bag>               itemList                            { get; set; }
  private Action<bool, InventoryListResponsePacket.Bag?>      resultAction                        { get; set; }
  #endregion

  #region inspector
  [SerializeField]
  private ScrollBarPanel                              m_ScrollBarPannel                                    = null;
  [SerializeField]
  private UILabel                                     m_DescLabel                                          = null;
  [SerializeField]
  private UILabel                                     m_LeftTitleLabel                                     = null;
  [SerializeField]
  private UILabel                                     m_RightTitleLabel                                    = null;
  [SerializeField]
  private UILabel                                     m_BackButtonLabel                                    = null;
  [SerializeField]
  private UILabel                                     m_SelectButtonLabel                                  = null;
  [SerializeField]
  private UILabel                                     m_ItemNameLabel                                      = null;
  [SerializeField]
  private UISprite                                    m_IconSprite                                         = null;
  #endregion
  #region private

  /// <summary>
  /// OnBackKey acts only while this is true; Awake sets it to true.
  /// </summary>
  private bool                                        m_isBackKey;
  private List<EvolutionDungeonItemBar>               m_ItemBarList;
  /// <summary>
  /// The highlighted bar, which starts as the first bar created; OK returns this bar's Item.
  /// </summary>
  private EvolutionDungeonItemBar                     m_NowSelectBar;
  private UIFocusableComponent                        m_FocusCom;
  #endregion
  #region MonoBehaviour

  protected override void Awake() {
    base.Awake();
    m_isBackKey = true;
    m_ItemBarList = new List<EvolutionDungeonItemBar>();
    SetText();
    SetFocus();
  }

  protected virtual void SetText() {
    m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Co54_DecideButton_Dialog_Yes);
    m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.T2266_PieceItem_Select);
    m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Co56_YesNoWindow_Dialog_No);
  }
  #endregion

  public void Init(Action<bool, InventoryListResponsePacket.Bag?> resultAction, List<InventoryListResponsePacket.Bag> itemList) {
    // Cleared so that CreateBar treats the first bar it creates as the initial selection.
    this.m_NowSelectBar = null;
    this.resultAction = resultAction;
    this.itemList = itemList;
    CreateBar();
    // The focus targets are rebuilt here, because the list of bars was still empty when Awake
    // built them.
    m_FocusCom.SetParts(GetFocusObjList(), true);
  }


  private void CreateBar() {
    // Bag is a value type, so the merged copy must be written back into the dictionary. For
    // example, two bags with itemNo 5 and counts 2 and 3 become one entry with count 5. The entry
    // keeps the other fields, such as locked, from the first of the two bags.
    var dic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
    foreach (var item in itemList) {
      if (dic.ContainsKey(item.itemNo)) {
        var tmp = dic[item.itemNo];
        tmp.itemCount += item.itemCount;
        dic[item.itemNo] = tmp;
      }
      else {
        dic.Add(item.itemNo, item);
      }
    }
    // Any bars from a previous Init are removed before the list is rebuilt.
    m_ItemBarList.Clear();
    m_ScrollBarPannel.AllBarDestroy();
    foreach (var item in dic.Values) {
      var evoBar = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar", true).GetComponent<EvolutionDungeonItemBar>();
      m_ScrollBarPannel.AddBar(evoBar.gameObject, this);
      evoBar.Item = item;
      m_ItemBarList.Add(evoBar);
      // Only the first bar is selected and has its details shown; later bars are added unselected.
      if (m_NowSelectBar == null) {
        m_NowSelectBar = evoBar;
        m_NowSelectBar.Select();

        var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);

        // アイテムアイコンを設定する
        AtlasResources.inst.SetItemSpriteAtlas(this.m_IconSprite, itemElement.iconPath);

        // アイテム名を変更する
        this.m_RightTitleLabel.text = (this.m_ItemNameLabel.text = itemElement.jpName);

        // The description arrives asynchronously through the coroutine, and the label is filled
        // when its callback runs.
        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (descInfo) => {
          this.m_DescLabel.text = descInfo.desc;
        }));
      }
    }
    m_ScrollBarPannel.ScrollReset(false);
  }

  public override void OnChildClick(GameObject component) {
    // Dispatch is by GameObject name, so the bar instances and buttons must carry exactly these
    // names; any other name is ignored.
    switch (component.name) {
      case "EvolutionDungeonItemBar":
        ClickRepairItemBar(component);
        break;
      case "BackButton":
        ClickBackButton();
        break;
      case "OKButton":
        StartCoroutine(ClickOKButton());
        break;
      default:
        break;
    }
  }

  public override void OnBackKey() {
    if (m_isBackKey) {
      ClickBackButton();
    }
  }

  private void ClickRepairItemBar(GameObject barObject) {
    // Unhighlights the old bar first; this needs m_NowSelectBar set, which holds once CreateBar
    // has made at least one bar.
    m_NowSelectBar.NonSelect();
    m_NowSelectBar = barObject.GetComponent<EvolutionDungeonItemBar>();
    m_NowSelectBar.Select();

    var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);

    // アイテムアイコンを設定する
    AtlasResources.inst.SetItemSpriteAtlas(this.m_IconSprite, itemElement.iconPath);
    
    // アイテム名を変更する
    this.m_RightTitleLabel.text = (this.m_ItemNameLabel.text = itemElement.jpName);

    StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (descInfo) => {
      this.m_DescLabel.text = descInfo.desc;
    }));
  }

  private void ClickBackButton() {
    // Bars are destroyed before the callback fires, and the window object is destroyed after it.
    m_ItemBarList.Clear();
    m_ScrollBarPannel.AllBarDestroy();
    resultAction(false, null);
    Destroy(this.gameObject);
  }

  private IEnumerator ClickOKButton() {
    var selectItem = this.m_NowSelectBar.Item;
    if (selectItem.locked) {
      // Starts true, so a dialog that closes without calling back lets the selection go ahead; an
      // explicit No returns and leaves the window open.
      var isSelect = true;
      var window = YesNoExec.Create((res) => isSelect = res, StringTable.GetStringTable(StringTable.TableData.Co51_Confirm_Title), string.Format(StringTable.GetStringTable(StringTable.TableData.Co34_Warning_Lock), selectItem.itemElement.jpName));
      // Polls each frame until the confirmation dialog has been destroyed.
      while (window) {
        yield return null;
      }

      // 未選択
      if (!isSelect) {
        yield break;
      }
    }

    m_ItemBarList.Clear();
    m_ScrollBarPannel.AllBarDestroy();
    // The returned bag is the merged one, so its itemCount is the total over all bags with that
    // itemNo.
    resultAction(true, selectItem);
    Destroy(this.gameObject);
  }
  #region private
  private void SetFocus() {
    // Built in Awake, when the list holds only the fixed controls; Init adds the bars later.
    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Vertical, this.gameObject);
    // Registers the back and select buttons as each other's neighbours in the focus component,
    // each in a different argument slot.
    m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject, null, null, m_SelectButtonLabel.transform.parent.gameObject, null));
    m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SelectButtonLabel.transform.parent.gameObject, null, null, null, m_BackButtonLabel.transform.parent.gameObject));
  }

  private List<GameObject> GetFocusObjList() {
    var list = new List<GameObject>();
    // Bars come first, then back, the drag area and select; this order is the vertical navigation
    // order.
    foreach (var bar in this.m_ItemBarList) {
      list.Add(bar.gameObject);
    }
    //あとは固定ボタンも追加しておく
    list.Add(m_BackButtonLabel.transform.parent.gameObject);
    // The drag area is found by the child path Deteil/DragObj, so the prefab must keep that path.
    list.Add(this.transform.Find("Deteil/DragObj").gameObject);
    list.Add(m_SelectButtonLabel.transform.parent.gameObject);
    return list;
  }
  #endregion
}
