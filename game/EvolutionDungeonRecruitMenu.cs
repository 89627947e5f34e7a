/*
 * Shows a recruiting room's dungeon details and member list, and runs the join flow when the
 * player confirms. Init starts a coroutine that loads the room's detail from the server, fills the
 * labels from the dungeon element matching the room's mission number, and builds one bar per
 * member. JoinRoom checks for the key item, fetches the current dungeon points, and either
 * reserves and enters the room or sends the player to the point-shortage, repair or shop windows.
 * m_isClick and m_isBackKey gate input while these steps run. The focus list always runs cancel
 * button, member bars, join button, and is rebuilt after the bars are made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonRecruitMenu : UiPanelControl {
  /// <summary>
  /// Kept from Init so JoinRoom can reserve and enter the same room by its room_uid.
  /// </summary>
  private PvpRoomInfo m_RoomInfo;
  private List<EvolutionDungeonMenuBar> m_BarList;

  /// <summary>
  /// Set only by SetRoomtInfo. JoinRoom reads its use_dp and passes it to the key-item check, so a
  /// join needs the room detail to have loaded first.
  /// </summary>
  private EvolutionDungeonElement m_DungeonEle;


  [SerializeField]
  private ScrollBarPanel m_ScrollBarPanel;
  [SerializeField]
  private UILabel m_LeftTitleLabel;
  [SerializeField]
  private UILabel m_RightTitleLabel;
  [SerializeField]
  private UILabel m_LimitTimeLabel;
  [SerializeField]
  private UILabel m_LimitTimeValLabel;
  [SerializeField]
  private UILabel m_JoinNumLabel;
  [SerializeField]
  private UILabel m_JoinNumValLabel;
  [SerializeField]
  private UILabel m_SupInspectionLabel;
  [SerializeField]
  private UILabel m_SupInspectionValLabel;
  [SerializeField]
  private UILabel m_TryLabel;
  [SerializeField]
  private UILabel m_TryRepairLabel;
  [SerializeField]
  private UILabel m_CancelButtonLabel;
  [SerializeField]
  private UILabel m_JoinButtonLabel;

  [SerializeField]
  private UILabel m_UseDPLabel;
  [SerializeField]
  private UILabel m_UseDPValLabel;

  [SerializeField]
  private UILabel m_KeyItemLabel;
  [SerializeField]
  private UILabel m_KeyItemValLabel;

  /// <summary>
  /// Set by the first accepted click and cleared at the start of every Update, so at most one
  /// button click is handled per frame.
  /// </summary>
  private bool m_isClick;
  /// <summary>
  /// Cleared while JoinRoom runs so the back key cannot cancel mid-request. Every path of JoinRoom
  /// that continues past the key-item check sets it back to true.
  /// </summary>
  private bool m_isBackKey;

  private UIFocusableComponent m_FocusCom;


  protected override void Awake() {
    base.Awake();

    m_BarList = new List<EvolutionDungeonMenuBar>();

    SetText();
    m_isClick = false;
    // Must run after m_BarList is created, because GetFocusObjList iterates it. At this point
    // there are no bars, so focus covers only the cancel and join buttons.
    SetFocus();

    m_isBackKey = true;
  }


  private void SetText()
  {
    m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryRight);
    m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryTime);
    m_JoinNumLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryNum);
    m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryMember);
    m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Dungeon_ButtonCancel);
    m_JoinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Dungeon_ButtonJoin);
    m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryRepairDP);
    m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryRepairKeyItem);
  }


  private void Update() {
    // Runs each frame, which reopens the click gate from OnChildClick.
    m_isClick = false;
    
    string numStr = string.Empty;
    string timeStr = string.Empty;
    // The manager fills both strings by ref, and they are shown every frame so the displayed try
    // state stays current.
    EvolutionDungeonMenuManager.Instance.TimeUpdate(ref timeStr, ref numStr);

    m_TryLabel.text = timeStr;
    m_TryRepairLabel.text = numStr;
  }


  public void Init(PvpRoomInfo info) {
    m_RoomInfo = info;

    // The labels and member bars stay unfilled until this request's callback runs.
    StartCoroutine(GetRoomDetailInfo(info));
  }


  private IEnumerator GetRoomDetailInfo(PvpRoomInfo roomInfo) {
    // The connect dialog also blocks OnChildClick, which ignores clicks while
    // ConnectingDialogBase.Inst is set.
    CommonUtilBase.CreateConnectDialog();

    yield return CommonApi.PvpGetRoomDetailStart(roomDetail => {
      // A null reply leaves the panel unfilled, but the dialog is still removed below.
      if(roomDetail != null) {
        SetRoomtInfo(roomDetail.Value, roomInfo);
      }
    }, roomInfo.room_uid);

    CommonUtilBase.DeleteConnectDialog();
  }


  private void SetRoomtInfo(PvpRoomDetailInfo detInfo, PvpRoomInfo roomInfo) {
    // The element is looked up by the room's mission number and also cached in m_DungeonEle for
    // JoinRoom.
    EvolutionDungeonElement dungeonEle = m_DungeonEle = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.find(roomInfo.mission_no);

    m_LeftTitleLabel.text = dungeonEle.dungeon_name;
    
    TimeSpan t = TimeSpan.FromSeconds(dungeonEle.limit_time);
    // limit_time is in seconds. For example, 5400 becomes 1 hour, 30 minutes and 0 seconds, which
    // shows as 1:30:00.
    m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);

    m_JoinNumValLabel.text = string.Format(StringTable.GetStringTable(
      StringTable.TableData.Hunting_TryPer
      ), dungeonEle.person_num);
    m_SupInspectionValLabel.text = string.IsNullOrEmpty(dungeonEle.supposition_inspection)
      ? StringTable.GetStringTable(StringTable.TableData.Hunting_TryNoSpecial)
      : dungeonEle.supposition_inspection;

    // For example, use_dp 10 shows as "10DP".
    m_UseDPValLabel.text = string.Format("{0}DP", dungeonEle.use_dp);

    m_KeyItemValLabel.text = StringTable.GetStringTable(StringTable.TableData.Hunting_TryNoSpecial);
    // The key item name replaces the default text only when a key item number is set and the
    // dungeon consumes an item.
    if(dungeonEle.key_item_no != 0 && m_DungeonEle.consumeType == EvolutionDungeonElement.ConsumeType.ITEM) {
      var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonEle.key_item_no);
      m_KeyItemValLabel.text = item.jpName;
    }

    CreateBar(detInfo.playerInfoS);
  }


  private void CreateBar(PvpRoomPalyerInfo[] playerInfoAry) {
    // Clears only the tracking list. The bars themselves are removed by BarDestroy through
    // m_ScrollBarPanel.
    m_BarList.Clear();

    foreach(PvpRoomPalyerInfo infop in playerInfoAry) {
      EvolutionDungeonMenuBar bar = CommonApiBase.CreateUi(
        GameConstants.UI_ROOT_PATH,
        "ui/EvolutionDungeonMenu/EvolutionDungeonMenuBar"
      ).GetComponent<EvolutionDungeonMenuBar>();

      string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(infop.feature_no);

      // For example, a player named Ann at base level 12 shows as "Ann Lv12 " followed by the
      // job's short name.
      bar.NameLabel.text = infop.name + " Lv" + infop.base_lv + " " + jobName;
      bar.SetCategoryTag(EvolutionDungeonElement.Tag.None);

      m_ScrollBarPanel.AddBar(bar.gameObject);
      m_BarList.Add(bar);
    }

    m_ScrollBarPanel.ScrollReset(false);
    // Rebuilds the focus parts now that bars exist, so up/down moves from cancel through each
    // member to join.
    m_FocusCom.SetParts(GetFocusObjList());
  }


  private void BarDestroy() {
    m_BarList.Clear();
    m_ScrollBarPanel.AllBarDestroy();
  }


  public override void OnChildClick(GameObject component) {
    
    // Clicks are dropped while a connect dialog exists or if one was already taken this frame.
    if(m_isClick || ConnectingDialogBase.Inst != null) {
      return;
    }
    m_isClick = true;

    // Dispatch uses the clicked GameObject's name, so the button objects must be named exactly
    // "JoinButton" and "CancelButton".
    switch(component.name) {
      case "JoinButton":
        ClickOKButton();
        break;
      case "CancelButton":
        ClickCancel();
        break;
    }
  }


  public override void OnBackKey() {
    if(m_isBackKey == false) { return; }
    ClickCancel();
  }


  private void ClickOKButton() {

    StartCoroutine(JoinRoom());
  }


  IEnumerator JoinRoom() {

    m_isBackKey = false;

    var isPossibleTry = false;
    // The manager reports through the callback whether the key item for m_DungeonEle is held.
    yield return EvolutionDungeonMenuManager.Instance.CheckHaveKeyItem(res =>
    {
      isPossibleTry = res;
    }, m_DungeonEle);

    //鍵アイテムがないので中断
    if (!isPossibleTry)
    {
      m_isBackKey = true;
      yield break;
    }

    CommonUtilBase.CreateConnectDialog();

    int dungeonPoint = 0;
    // Fetches the character's current dungeon points from inAdventurePoint before deciding between
    // joining and the shortage flow.
    yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(status =>
    {
      dungeonPoint = status.inAdventurePoint;
    }, new ChrStatRequestPacket());

    // The join goes ahead only when the cost fits. For example, use_dp 10 with 8 points goes to
    // the else branch, while 10 with 10 reserves.
    if(m_DungeonEle.use_dp <= dungeonPoint) {


      PvpReserveResponsePacket response = null;
      yield return CommonApi.PvpReserveStart(reply => {
        response = reply;
      }, m_RoomInfo.room_uid);

      CommonUtilBase.DeleteConnectDialog();

      switch (response.result) {
        case ServerApiResult.SUCCESS:
          // The current channel field is recorded before entering the room's map.
          NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

          CommonApi.PvpEnterMap(m_RoomInfo.room_uid);

          EvolutionDungeonMenuManager.Instance.AllClose();
          break;

        case ServerApiResult.DUNGEON_ENTRY_CHARA_DUPLICATE:
          // The server reports which character already holds an entry, and its number and name are
          // put into the message.
          int charaNo = response.deplicateEntryCharacterNo;
          ChrListResponsePacket.LoginCharacterInfo charaInfo = CharacterSelectWindow.FindCharacter(charaNo);

          var dupliOkw = OkWindowExec.Create(
            (_) => { },
            StringTable.GetStringTable(StringTable.TableData.Dialog_Title_rejoindungeon),
            string.Format(StringTable.GetStringTable(StringTable.TableData.Dialog_Msg_rejoindungeon), charaNo, charaInfo.inCharaName),
            UIWidget.Pivot.Left);
          // A destroyed Unity object tests as false, so this waits until the dialog has closed
          // itself.
          while (dupliOkw)
          {
            yield return null;
          }

          m_isBackKey = true;
          break;

        default:
          //ダンジョン募集中
          //入っているダンジョン（ルーム）がなくなってしまった時
          OKWindow okw1 = OKWindow.Create();
          okw1.SetModal();
          okw1.SetText(StringTable.GetStringTable(StringTable.TableData.Hunting_TryLost), 
          StringTable.GetStringTable(StringTable.TableData.Common_Error));
          okw1.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Common_Yes));

          // The error window is waited on until it goes inactive, then destroyed here.
          while(okw1.gameObject.activeSelf) {
            yield return null;
          }

          UnityEngine.Object.Destroy(okw1.gameObject);

          break;
      }

      // Runs after every reserve result, so the back key works again and the member bars are
      // cleared.
      m_isBackKey = true; 
      BarDestroy();

    }
    else {

      CommonUtilBase.DeleteConnectDialog();
      
      // When a repair item is held, control passes to the try-fail window, which gets this panel's
      // GameObject.
      if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
      {
        m_isBackKey = true;
        
        BarDestroy();
        //ダンジョンポイント不足
        EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, this.gameObject, true);
      }

      else
      {

        //修復アイテム0個
        gameObject.SetActive(false);
        // With no repair item this panel is hidden before the dialog. It is shown again only if
        // the shop purchase fails. After a successful purchase the DP repair window opens with the
        // bought bag.
        yield return OkWindowExec.Create(
          (bool flag) =>
          {
            // 広告設定を切る場合、以下の処理を実行しない
            if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
            {
              AcShopItemBuyMenu.Create((bool _res, InventoryListResponsePacket.Bag _bag) =>
              {
                if (_res)
                {
                  EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
                }
                else
                {
                  gameObject.SetActive(true);
                  m_isBackKey = true;
                }

              }, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(StringTable.TableData.Name_dungeonpoint));
            }
          },
          StringTable.GetStringTable(StringTable.TableData.Name_dungeonpoint),
          StringTable.GetStringTable(StringTable.TableData.Dialog_Msg_adrepair01)
          );
      }
    }

    // Runs after both the join and shortage branches. It is not reached when the key-item check
    // stops the coroutine.
    BarDestroy();

    yield break;
  }


  private void ClickCancel() {

    // Clears this panel's bars, then returns to the main window.
    BarDestroy();
    EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
  }


  private void SetFocus() {

    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
      GetFocusObjList().ToArray(),
      UIFocusableComponent.OperationMode.ONLY_UP_DOWN,
      gameObject);
  }


  private List<GameObject> GetFocusObjList() {

    List<GameObject> result = new List<GameObject>();

    // Buttons are focused through their label's parent object, which is also where the button
    // sits.
    result.Add(m_CancelButtonLabel.transform.parent.gameObject);

    foreach(var bar in m_BarList) {
      result.Add(bar.gameObject);
    }

    result.Add(m_JoinButtonLabel.transform.parent.gameObject);

    return result;
  }
}
