/*
 * Shows the defense top window and turns its buttons into one ResultType reported to the caller.
 * Init creates the window, shows the stamina and displays the given rooms, or fetches them from
 * the server when none are passed. Rooms are kept only when their mission belongs to a shop this
 * NPC offers. Every action that leaves this screen destroys the window first and then reports
 * exactly once; a JoinRoom result carries the chosen room. isExecuting blocks those actions while
 * a refresh or the help screen is in progress.
 */
using UnityEngine;
using System.Collections;
using System;

public class DefenseTopControl : MonoBehaviour {

  
  public enum ResultType {
    None,
    CreateRoom,
    JoinRoom,
    Ranking,
    Stamina,
    Cancel,
  }


  protected virtual DefenseTopWindow window { get; set; }
  /// <summary>
  /// The room argument is non-null only for JoinRoom; every other result passes null.
  /// </summary>
  private Action<ResultType, PvpRoomInfo?> resultAction { get; set; }
  private NPCElement npcElement { get; set; }
  private bool isExecuting { get; set; }
  private PvpRoomInfo[] allRoomList { get; set; }
  private HelpBookElement helpBookElement { get; set; }

  #region MonoBehaviour

  void Awake() {
    // Awake runs before Init can be called, so helpBookElement is already known when Init sets the
    // help button's visibility.
    SetHelpBookElement();
  }


  void OnDestroy() {
    // Destroying the control also destroys its window; DestroyWindow skips a window that is
    // already gone.
    DestroyWindow();
  }
  #endregion
  #region public

  public void Init(Action<ResultType, PvpRoomInfo?> resultAction, NPCElement npcElement, DefenseStatusGetResponse defenseStatus, PvpRoomInfo[] roomList = null) {
    this.npcElement = npcElement;
    this.resultAction = resultAction;

    CreateWindow();
    window.SetHelpButtonActive(helpBookElement != null);
    window.SetStamina(defenseStatus.stamina);
    // A null roomList, the default, triggers a server fetch; an empty array shows an empty list
    // without fetching.
    allRoomList = FilterRoomInfos(roomList);
    if(allRoomList == null) {
      StartCoroutine(UpdateRoomInfo());
    }
    else {
      window.SetRoomInfos(allRoomList);
    }
  }
  #endregion
  #region private

  protected virtual void CreateWindow() {
    window = CommonApi.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseTopWindow", true).GetComponent<DefenseTopWindow>();
    window.onClickCreate.AddListener(OnClickCreateRoomButton);
    window.onClickRoom.AddListener(OnClickJoinRoomBar);
    window.onClickUpdate.AddListener(OnClickUpdateButton);
    window.onClickTicket.AddListener(OnClickStaminaButton);
    window.onClickHelpbook.AddListener(OnClickHelpButton);
    window.onClickClose.AddListener(OnClickCloseButton);
    window.onClickRanking.AddListener(OnClickRankingButton);
  }


  protected virtual void DestroyWindow() {
    if (!window) {
      return;
    }

    window.onClickCreate.RemoveListener(OnClickCreateRoomButton);
    window.onClickRoom.RemoveListener(OnClickJoinRoomBar);
    window.onClickUpdate.RemoveListener(OnClickUpdateButton);
    window.onClickTicket.RemoveListener(OnClickStaminaButton);
    window.onClickHelpbook.RemoveListener(OnClickHelpButton);
    window.onClickClose.RemoveListener(OnClickCloseButton);
    window.onClickRanking.RemoveListener(OnClickRankingButton);
    UnityEngine.Object.Destroy(window.gameObject);
  }


  private void OnClickCreateRoomButton() {
    if (isExecuting) {
      return;
    }

    // The window is torn down before the result is reported; every leaving handler below follows
    // this same order.
    DestroyWindow();
    resultAction.Invoke(ResultType.CreateRoom, null);
  }


  private void OnClickCloseButton() {
    if (isExecuting) {
      return;
    }

    DestroyWindow();
    resultAction.Invoke(ResultType.Cancel, null);
  }


  private void OnClickUpdateButton() {
    // No guard is needed here, because UpdateRoomInfo checks isExecuting itself.
    StartCoroutine(UpdateRoomInfo());
  }


  private void OnClickStaminaButton() {
    if (isExecuting) {
      return;
    }

    DestroyWindow();
    resultAction.Invoke(ResultType.Stamina, null);
  }


  private void OnClickRankingButton() {
    if (isExecuting) {
      return;
    }

    DestroyWindow();
    resultAction.Invoke(ResultType.Ranking, null);
  }


  private void OnClickHelpButton() {
    if (isExecuting || helpBookElement == null) {
        return;
    }

    isExecuting = true;
    // The window is hidden while help is open; the help callback shows it again and clears
    // isExecuting.
    window.gameObject.SetActive(false);

    HelpContentExec.Create((res) => {
      // Unity's destroyed check: if this control is gone when help closes, nothing is touched.
      if (!this) {
        return;
      }

      isExecuting = false;
      window.gameObject.SetActive(true);
    }, helpBookElement);
  }


  private void OnClickJoinRoomBar(PvpRoomInfo info) {
    if (isExecuting) {
      return;
    }

    DestroyWindow();
    resultAction.Invoke(ResultType.JoinRoom, info);
  }
  #endregion
  #region task

  private IEnumerator UpdateRoomInfo() {
    if (isExecuting) {
      yield break;
    }

    isExecuting = true;
    CommonUtilBase.CreateConnectDialog();
    // The reserved room number is ignored, and only the filtered list is kept.
    yield return CommonApi.DefenseListRoomStart((reserveRoomNo, roomList) => {
      allRoomList = FilterRoomInfos(roomList);
    }, 0);
    // If the callback did not run, the previous list is shown again.
    window.SetRoomInfos(allRoomList);
    CommonUtilBase.DeleteConnectDialog();
    isExecuting = false;
  }
  #endregion

  private PvpRoomInfo[] FilterRoomInfos(PvpRoomInfo[] roomInfos) {
    if (roomInfos == null) {
      return null;
    }

    // A room is kept only if its mission_no has a defenseData entry and that entry's shop_no is
    // one this NPC contains; rooms without an entry are dropped.
    return Array.FindAll(roomInfos, (info) => {
      var defenseInfo = GlobalResources.GLOBAL_RESOURCES.defenseData.find(info.mission_no);
      if(defenseInfo == null) {
        return false;
      }

      return npcElement.ContainShopNo(defenseInfo.shop_no);
    });
  }

  #region help

  public void SetHelpBookElement() {
    // The help book is set only when the content entry exists and is enabled; otherwise it stays
    // null, the help button is hidden, and OnClickHelpButton does nothing.
    var content = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.DefenceWindow);
    if (content != null) {
      if (content.Value.isEnable) {
        this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.Value.help_book_id);
      }
    }
  }
  #endregion
}
