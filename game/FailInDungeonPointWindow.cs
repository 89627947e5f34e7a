/*
 * Base window for restoring dungeon points with an item. SetTextLabel builds the message naming
 * every configured repair item. Init or Init_UseItem then shows either the held item with an
 * active use button, or a greyed button. UseItem sends one heal request, awaits the subclass's
 * state refresh, shows a result dialog, and then leaves through dstFnc and ClickBackButton.
 * Subclasses supply the three abstract hooks that decide where back and bar clicks lead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public abstract class FailInDungeonPointWindow : UiPanelControl
{
  private GameObject m_PreWindow;

  private bool m_isFailInDp;
  private bool m_isBackKey;


  /// <summary>
  /// Zero means no usable item. UseItem then returns without any request.
  /// </summary>
  private int m_ItemNo;

  private InventoryListResponsePacket.Bag m_bag;

  private UIFocusableComponent m_FocusCom;


  [SerializeField]
  private UILabel m_TitleLabel;
  [SerializeField]
  private UILabel m_UpperMsg;
  [SerializeField]
  private UILabel m_UnderMsg;
  [SerializeField]
  protected UILabel m_TryNumLabel;
  [SerializeField]
  protected UILabel m_RepairTimeLabel;
  [SerializeField]
  private UILabel m_RepairButtonLabel;
  [SerializeField]
  private UILabel m_BackButtonLabel;
  [SerializeField]
  private UISprite m_RepairButtonBack;
  [SerializeField]
  private UISprite m_IconSprite;
  [SerializeField]
  private UISprite m_IconWaku;
  [SerializeField]
  private UILabel m_ItemCountLabel;
  [SerializeField]
  private UILabel m_ItemNameLabel;
  [SerializeField]
  private UILabel m_TapMsgLabel;

  public GameObject PreWindow
  {
    get { return m_PreWindow; }
    set { m_PreWindow = value; }
  }


  public bool isFailInDp
  {
    get { return m_isFailInDp; }
  }


  /// <summary>
  /// An optional callback run before ClickBackButton, both on back and after an item has been used.
  /// </summary>
  public Action dstFnc { get; set; }


  protected override void Awake()
  {
    base.Awake();

    SetTextLabel();
    // The focus order is item bar, use button, then back button. "DungeonItemBar" must exist as a
    // direct child, or the Find here fails.
    SetFocus();

    m_isBackKey = true;
  }


  /// <summary>
  /// Awaited inside UseItem after the heal request and before the connect dialog is removed.
  /// </summary>
  protected abstract IEnumerator UpdateTryState();
  protected abstract void ClickBackButton();
  protected abstract void ClickBar();


  protected virtual void SetTextLabel()
  {
    m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryReady);
    m_UpperMsg.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryReadyMsg01);
    m_RepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryReadyUse);
    m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Dungeon_ButtonCancel);
    m_TapMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.Shop_Item_Empty);

    GlobalResources global = GlobalResources.GLOBAL_RESOURCES;
    ItemData itemData = global.itemData;

    StringBuilder itemNameValue = new StringBuilder();
    ItemElement itemEle = null;

    // Each entry found under DUNGEON_POINT_REPAIR_ITEM carries an item number as a string in
    // value[0].
    var itemStrList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);

    // NGUI colour tags wrap the joined names so they show in red, then switch back to white.
    itemNameValue.Append("[FF0000]");

    if (itemStrList != null)
    {
      for (int i= 0;i< itemStrList.Count;i++)
      {
        // Entries with a null first value are skipped.
        if (itemStrList[i].value[0] != null)
        {
          itemEle = itemData.find(int.Parse(itemStrList[i].value[0]));
          // A comma goes before every name except the first shown one. For items A and B the result
          // is [FF0000]A,B[FFFFFF].
          if (itemNameValue.Length > "[FF0000]".Length)
          {
            itemNameValue.Append(",");
          }
          itemNameValue.Append(itemEle.jpName);
        }
       
      }
    }

    itemNameValue.Append("[FFFFFF]");
    m_UnderMsg.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Hunting_TryReadyMsg02), itemNameValue.ToString());

  }


  /// <summary>
  /// An itemUniqueNo of 0 means no item is held.
  /// </summary>
  public virtual void Init(InventoryListResponsePacket.Bag Item, bool isFailInDP)
  {
    if (Item.itemUniqueNo != 0)//修復アイテムがあるとき
    {
      var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(Item.itemNo);
      m_IconSprite.enabled = true;
      m_IconWaku.enabled = true;
      AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
      m_RepairButtonLabel.color = Color.white;
      m_RepairButtonBack.color = Color.white;
      m_TapMsgLabel.enabled = false;
      m_ItemNameLabel.text = itemElement.jpName;
      m_ItemCountLabel.text = string.Empty;
      // The use button's collider on the label's parent is turned on, so the button accepts taps
      // only when an item exists.
      m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
      m_ItemNo = Item.itemNo;
      m_bag = Item;
    }
    else//修復アイテムがないとき
    {
      m_ItemNameLabel.text = string.Empty;
      m_ItemCountLabel.text = string.Empty;
      m_IconSprite.enabled = false;
      m_IconWaku.enabled = false;
      m_TapMsgLabel.enabled = true;
      m_RepairButtonLabel.color = Color.gray;
      m_RepairButtonBack.color = Color.gray;
      m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
      // Clearing m_ItemNo makes any later UseItem call return without doing anything.
      m_ItemNo = 0;
      m_bag = Item;
    }

    m_isFailInDp = isFailInDP;

    // true shows the upper message with the "ready" title. false hides it and uses the
    // dungeon-point name as the title.
    if (isFailInDP)
    {
      m_UpperMsg.enabled = true;
      m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryReady);
    }
    else
    {
      m_UpperMsg.enabled = false;
      m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Name_dungeonpoint);

    }
  }


  /// <summary>
  /// Loads the given bag into the window and starts using it at once, without waiting for a tap.
  /// </summary>
  public void Init_UseItem(InventoryListResponsePacket.Bag bag)
  {
    var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

    // When the item number has no data, the previous m_ItemNo is kept and UseItem works with that.
    if(itemElement != null)
    {
      m_IconSprite.enabled = true;
      m_IconWaku.enabled = true;
      AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
      m_RepairButtonLabel.color = Color.white;
      m_RepairButtonBack.color = Color.white;
      m_TapMsgLabel.enabled = false;
      m_ItemNameLabel.text = itemElement.jpName;
      m_ItemCountLabel.text = string.Empty;
      m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
      m_ItemNo = bag.itemNo;
      m_bag = bag;
    }

    m_UpperMsg.enabled = false;
    m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Name_dungeonpoint);

    StartCoroutine(UseItem());
  }


  public override void OnChildClick(GameObject component)
  {

    // Dispatch uses the clicked GameObject's name: "OKButton", "BackButton" or "DungeonItemBar".
    switch (component.name)
    {
      case "OKButton":
        ClickOKButton();
        break;
      case "BackButton":
        ClickBackButtonTask();
        break;
      case "DungeonItemBar":
        ClickBar();
        break;
    }
  }

  public override void OnBackKey()
  {

    if (m_isBackKey == false) { return; }
    ClickBackButtonTask();

  }


  private void SetFocus()
  {

    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
      GetFocusObjList().ToArray(),
      UIFocusableComponent.OperationMode.ONLY_UP_DOWN,
      gameObject);
  }


  private List<GameObject> GetFocusObjList()
  {

    List<GameObject> result = new List<GameObject>();

    result.Add(this.transform.Find("DungeonItemBar").gameObject);
    result.Add(m_RepairButtonLabel.transform.parent.gameObject);
    result.Add(m_BackButtonLabel.transform.parent.gameObject);

    return result;
  }


  protected virtual void ClickOKButton()
  {
    StartCoroutine(UseItem());
  }


  protected virtual IEnumerator UseItem()
  {
    if (m_ItemNo == 0)
    {
      yield break;
    }

    // The back key is blocked from this point on while the request runs.
    m_isBackKey = false;

    CommonUtilBase.CreateConnectDialog();

    // Starts as ERROR, so the failure message is shown unless the callback reports SUCCESS.
    ServerApiResult result = ServerApiResult.ERROR;
    // Always asks for one unit of the stored item.
    yield return CommonApi.HealAdventurePoint(healResult => result = healResult, m_ItemNo, 1);

    yield return UpdateTryState();

    CommonUtilBase.DeleteConnectDialog();

    string titleString = StringTable.GetStringTable(StringTable.TableData.Shop_Item_ResultTitle);
    string messageString = StringTable.GetStringTable(StringTable.TableData.Shop_Item_ResultSuccess);
    if (result != ServerApiResult.SUCCESS)
    {
      titleString = StringTable.GetStringTable(StringTable.TableData.Shop_Item_ResultErrorTitle);
      messageString = StringTable.GetStringTable(StringTable.TableData.Shop_Item_ResultErrornn);
    }
    var okw = OkWindowExec.Create((bool res) =>
    {}, titleString, messageString);

    // A destroyed dialog tests as false, so this waits for the player to close it.
    while(okw)
    {
      yield return null;
    }

    // The same order as ClickBackButtonTask: dstFnc first, then the subclass's back action.
    if (dstFnc != null)
    {
      dstFnc();
    }

    ClickBackButton();
  }


  protected void ClickBackButtonTask()
  {
    if (dstFnc != null)
    {
      dstFnc();
    }

    ClickBackButton();
  }
}
