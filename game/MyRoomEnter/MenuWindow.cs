/*
 * Runs the room menu, where the player can go to their own room, browse other rooms, open help or
 * close. Awake attaches command components to the buttons and sets the labels. The builder then
 * supplies the room-enter manager and the actions for the other-room and close buttons, and both
 * wraps destroy the window after running that action. Going to the own room asks for confirmation
 * and hides the menu while the dialog and the server request run. The menu is destroyed on success
 * and shown again on refusal or failure.
 */
using UnityEngine;

namespace MyRoomEnter
{
  public class MenuWindow : UiPanelControl
  {
    [SerializeField]
    private UILabel m_title_label;
    [SerializeField]
    private UITextButton m_go_my_room_button;
    [SerializeField]
    private UITextButton m_go_other_room_button;
    [SerializeField]
    private UITextButton m_close_button;
    [SerializeField]
    private GameObject m_helpBookButton;

    private UIFocusableComponent m_focus;
    private IRoomEnterManager m_room_enter_manager;
    private HelpBookElement m_helpBookElement;

    public MenuWindow() { }

    public static MenuWindow Create()
    {
      return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/MenuWindow", true).GetComponent<MenuWindow>();
    }

    protected override void Awake()
    {
      base.Awake();
      m_go_my_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGoMyRoomButton;
      // These two buttons get a command with no action here. SetGoOtherRoomButtonCommand and
      // SetCloseButtonCommand fill it in by looking it up with GetComponent, so they must run
      // after Awake.
      m_go_other_room_button.gameObject.AddComponent<ActionCommandComponent>();
      m_close_button.gameObject.AddComponent<ActionCommandComponent>();
      m_helpBookButton.AddComponent<ActionCommandComponent>().action = ClickHelpBook;

      m_title_label.text = StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom);
      m_go_my_room_button.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull);
      m_go_other_room_button.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Search_MyRoom);
      m_close_button.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Close);
    }

    public void SetRoomEnterManager(IRoomEnterManager manager)
    {
      m_room_enter_manager = manager;
    }

    public void SetGoOtherRoomButtonCommand(System.Action dst)
    {
      m_go_other_room_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        dst();
        Destroy(this.gameObject);
      };
    }

    public void SetCloseButtonCommand(System.Action dst)
    {
      m_close_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        dst();
        Destroy(this.gameObject);
      };
    }

    public void SetHelpBookElement()
    {
      // The help button stays visible only when the menu window's invite entry exists, is enabled,
      // and its help book id resolves to a help book. In every other case m_helpBookElement
      // remains null and the button is hidden.
      var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MENU_WINDOW);

      if (contentInviteElement != null)
      {
        if (contentInviteElement.Value.isEnable == true)
        {
          // ヘルプ情報取得
          m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
        }
      }

      // ヘルプ情報がなければボタンを非表示
      if (m_helpBookElement == null)
      {
        m_helpBookButton.SetActive(false);
      }
    }

    private void Start()
    {
      UpdateFocus();
    }

    private void UpdateFocus()
    {
      // Any earlier focus object is destroyed first, so calling this again does not leave two
      // focus handlers on the window.
      if (m_focus != null)
      {
        Destroy(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }

    protected virtual GameObject[] GetFocusObjects()
    {
      // Vertical focus order is my room, other rooms, then close. The help button is not part of
      // focus navigation.
      return new GameObject[]
      {
        m_go_my_room_button.gameObject,
        m_go_other_room_button.gameObject,
        m_close_button.gameObject,
      };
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
      // Back acts like the Close button, so it also runs the finished action and destroys the
      // window.
      OnChildClick(m_close_button.gameObject);
    }

    private void ClickHelpBook()
    {
      if (m_helpBookElement == null)
      {
        return;
      }

      // The menu is hidden while help is shown and reactivated whatever result the help screen
      // reports.
      this.gameObject.SetActive(false);
      HelpContentExec w = HelpContentExec.Create((res) =>
      {
        gameObject.SetActive(true);
      }, m_helpBookElement);
    }

    public void ClickGoMyRoomButton()
    {
      // Yes starts the room entry and No shows the menu again. Until one of those paths runs, the
      // menu stays hidden.
      YesNoWindowWithMultiMessage.Create((result) =>
      {
        if (result)
        {
          ClickRoomEnterDialogYesButton();
        }
        else
        {
          gameObject.SetActive(true);
        }
      },
      StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull),
      StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull_Query),
      StringTable.GetStringTable((int)StringTable.TableData.kWord_Yes),
      StringTable.GetStringTable((int)StringTable.TableData.kWord_No));
      // 空の領域をクリックしてもハマらないように一枚先のウインドウを非アクティブにする
      gameObject.SetActive(false);
    }

    public void ClickRoomEnterDialogYesButton()
    {
      m_room_enter_manager.character_id = 0; // 自分の部屋に移動する
      m_room_enter_manager.EnterRoom((result) =>
        {
          if (result == ServerApiResult.OK)
          {
            // The window may already be gone when the server replies, and the Unity bool check
            // skips Destroy in that case.
            if (gameObject)
            {
              Destroy(gameObject);
            }
          }
          else
          {
            OKWindowWithMultiMessage.Create(
              () =>
              {
                // 部屋の入室に失敗したメニューに戻る
                gameObject.SetActive(true);
              },
              StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull_Failed),
              StringTable.GetStringTable((int)StringTable.TableData.kWord_MyRoom_Pull_Failed_Confirm));
          }
        });
    }
  }
}
