/*
 * Lists the rooms that the player may enter, one PermissionBar a room, read through the room list
 * acquisition. Picking a room enters it through the room-enter manager: the window is destroyed on
 * success, and a failure dialog shows it again. Back runs the builder's action and destroys the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoomEnter
{
  public class RoomSelectWindow : UiPanelControl
  {
    [SerializeField]
    private BarListManager m_bar_list;
    [SerializeField]
    private GameObject m_back_button;

    private UIFocusableComponent m_focus;
    private IRoomEnterManager m_room_enter_manager;

    public static RoomSelectWindow Create()
    {
      return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/RoomSelectWindow", true).GetComponent<RoomSelectWindow>();
    }

    protected override void Awake()
    {
      base.Awake();
      m_back_button.AddComponent<ActionCommandComponent>();
      // The bar list calls UpdateFocusObjects whenever its bars change, so cursor focus covers
      // newly listed rooms.
      m_bar_list.list_chagne_event = UpdateFocusObjects;
      // Each bar's metadata is the room record it was built from, which supplies the owner to
      // enter.
      m_bar_list.SetBarClickAction(bar => EnterRoom((MyRoom.PermissionBar.BarMetaData)bar.MetaData));
    }

    /// <summary>
    /// Builds the focus set once before any room list arrives, so the back button is reachable from
    /// the start.
    /// </summary>
    void Start()
    {
      UpdateFocusObjects();
    }

    public void SetRoomEnterManager(IRoomEnterManager manager)
    {
      m_room_enter_manager = manager;
    }

    public void SetRoomListAcquisition(IEnterRoomListAcquisition acquisition)
    {
      acquisition.UpdateStart(() =>
      {
        // The list arrives asynchronously, and the window may be destroyed by then; Unity's null
        // comparison detects that.
        if (this == null)
        {
          return;
        }
        m_bar_list.meta_datas = acquisition.rooms;
      });
    }

    /// <summary>
    /// The back command runs dst first and then destroys the window, so dst runs while the window
    /// still exists.
    /// </summary>
    public void SetBackButtonCommand(Action dst)
    {
      m_back_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        dst();
        Destroy(this.gameObject);
      };
    }

    private void EnterRoom(MyRoom.PermissionBar.BarMetaData room)
    {
      // The window is hidden rather than destroyed so that the failure dialog's callback can show
      // it again.
      gameObject.SetActive(false);
      m_room_enter_manager.character_id = room.character_id;
      m_room_enter_manager.EnterRoom((result) =>
      {
        if (result == ServerApiResult.OK)
        {
          // The window may already be gone by the time the server answers, hence the check before
          // destroying it.
          if (gameObject)
          {
            Destroy(gameObject);
          }
        }
        else
        {
          OKWindowWithMultiMessage.Create(
            () => { gameObject.SetActive(true); },
            StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull_Failed),
            StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull_Failed_Confirm));
        }
      });
    }

    private void UpdateFocusObjects()
    {
      // Rebuilds the focus set from the current bars plus the back button, destroying the earlier
      // focus object first so that only one handles cursor keys.
      List<GameObject> objects = new List<GameObject>(m_bar_list.GetFocusObjects());
      objects.Add(m_back_button);
      if (m_focus != null)
      {
        Destroy(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.CURSOR_KEY, this.gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
      ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
      if (command != null)
      {
        command.Execute();
      }
    }

    public override void OnBackKey()
    {
      // The back key behaves like a click on the back button and runs its command.
      OnChildClick(m_back_button);
    }
  }
}
