/*
 * Runs the room purchase screen. It shows the room price, the required level and the player's
 * money and level, enables Buy only when both conditions are met, and offers a trip to a sample
 * room. Awake reads the level requirement, room type and price from the constant and room type
 * tables. The builder then injects the buy manager and delivers money and level through
 * SetPossessionMoney and SetLevel, which may arrive in either order. Buying and visiting the
 * sample room each hide the window behind a dialog, then either destroy the window or show it
 * again depending on the answer.
 */
using UnityEngine;
using MyRoom;

namespace MyRoomEnter
{
  public class OpenWindow : UiPanelControl
  {
    [SerializeField]
    private UILabel m_title_label;
    [SerializeField]
    private UILabel m_message_label;
    [SerializeField]
    private UILabel m_cost_money_name_label;
    [SerializeField]
    private UILabel m_cost_money_value_label; // 部屋の購入費用
    [SerializeField]
    private UILabel m_possession_money_name_label;
    [SerializeField]
    private UILabel m_possession_money_value_laebl; // 所持金
    [SerializeField]
    private UILabel m_level_name_label;
    [SerializeField]
    private UILabel m_level_value_label; // レベル
    [SerializeField]
    private UITextButton m_buy_button; // 購入ボタン
    [SerializeField]
    private UITextButton m_cancel_button;
    [SerializeField]
    private UITextButton m_sampleRoomVisitButton; // サンプルルーム見学ボタン

    private UIFocusableComponent m_focus;

    private IRoomBuyManager m_room_buy_manager; // 部屋建築の処理群
    /// <summary>
    /// m_buy_room_id, m_cost_money and m_cost_level are set once in Awake and stay 0 when their
    /// table entries are missing.
    /// </summary>
    private int m_buy_room_id; // 部屋の種類のID
    private int m_cost_money; // 部屋の購入費用
    private int m_cost_level; // 部屋の開放必要レベル
    /// <summary>
    /// Both flags start false and are set by SetPossessionMoney and SetLevel. Buy is enabled only
    /// after both have run and both report true.
    /// </summary>
    private bool m_is_money_ok; // 部屋の購入費用を払えるか
    private bool m_is_level_ok; // 部屋の開放必要レベルを満たしているか
    private System.Action m_room_buy_dialog_ok_command; // 部屋の購入に成功した時のコマンド

    /// <summary>
    /// This stays null when SetSampleRoomButtonState finds no usable entry, and in that case the
    /// sample button is hidden.
    /// </summary>
    private FieldEntranceElement m_sampleRoomInfo;
    public FieldEntranceElement sampleRoomInfo
    {
      get
      {
        return m_sampleRoomInfo;
      }
      protected set
      {
        m_sampleRoomInfo = value;
      }
    }

    public OpenWindow() { }

    public static OpenWindow Create()
    {
      return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/OpenWindow").GetComponent<OpenWindow>();
    }

    protected override void Awake()
    {
      base.Awake();
      m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;
      m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
      m_sampleRoomVisitButton.gameObject.AddComponent<ActionCommandComponent>();

      ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MyRoomCreateLevel");
      if (element != null)
      {
        // TryParse writes 0 on a failed parse, so a malformed value gives a level requirement of
        // 0, the same as a missing entry.
        int.TryParse(element.value[0], out m_cost_level);
      }

      element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MyRoomDefaultType");
      if (element != null)
      {
        int.TryParse(element.value[0], out m_buy_room_id);
      }

      // The price comes from the room type named by MyRoomDefaultType. If no type matches, the
      // price stays 0.
      MyRoomTypeElement myroomTypeElement = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(m_buy_room_id);
      if (myroomTypeElement != null)
      {
        m_cost_money = myroomTypeElement.cost_money;
      }

      m_title_label.text = StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom);
      m_message_label.text = string.Format(
        StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom_LevelMore),
        m_cost_level);
      m_cost_money_name_label.text = StringTable.GetStringTable((int)StringTable.TableData.kWord_BuyCriteria);
      m_cost_money_value_label.text = string.Format(
        StringTable.GetStringTable((int)StringTable.TableData.kWord_Price_Zeny),
        m_cost_money);
      m_possession_money_name_label.text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Possess_Zeny);
      // Money and level stay blank until the asynchronous readers report them.
      m_possession_money_value_laebl.text = string.Empty;
      m_level_name_label.text = StringTable.GetStringTable((int)StringTable.TableData.kWord_LevelEqualFew);
      m_level_value_label.text = string.Empty;
      m_buy_button.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Buy);
      m_cancel_button.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Cancel);

      // Buy starts disabled so it cannot be pressed before money and level are known.
      m_buy_button.is_enabled = false;

      m_sampleRoomVisitButton.label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_PreviewRoom);
    }

    public void SetRoomBuyManager(IRoomBuyManager manager)
    {
      m_room_buy_manager = manager;
    }

    public void SetPossessionMoney(int money)
    {
      // For example, a price of 1000 with 800 on hand gives false, a red amount and a disabled
      // Buy. Holding exactly 1000 passes, because the test is less than or equal.
      m_is_money_ok = m_cost_money <= money;

      m_possession_money_value_laebl.text = string.Format(
        StringTable.GetStringTable((int)StringTable.TableData.kWord_Price_Zeny),
        money);
      m_possession_money_value_laebl.color = m_is_money_ok ? Color.white : Color.red;

      UpdateBuyButton();
    }

    public void SetLevel(int level, bool is_rein_carnation_ok)
    {
      // Either meeting the level or is_rein_carnation_ok passes. With a required level of 20,
      // level 15 fails unless is_rein_carnation_ok is true.
      m_is_level_ok = m_cost_level <= level || is_rein_carnation_ok;

      m_level_value_label.text = level.ToString();
      m_level_value_label.color = m_is_level_ok ? Color.white : Color.red;

      UpdateBuyButton();
    }

    public void SetSampleRoomButtonState()
    {
      // The button is hidden when the sample room id constant is missing or names no field
      // entrance. Otherwise sampleRoomInfo is kept for ClickSampleRoomButton.
      int? result = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("MyRoomSampleRoomId");
      if (result.HasValue == false)
      {
        // ConstData取得エラー
        m_sampleRoomVisitButton.enabled = false;
        m_sampleRoomVisitButton.gameObject.SetActive(false);
        return;
      }
      sampleRoomInfo = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(result.Value, (int)maze.Constants.AppearingType.None);
      if (sampleRoomInfo == null)
      {
        // ConstDataで設定されているサンプルダンジョンが取得できない
        m_sampleRoomVisitButton.enabled = false;
        m_sampleRoomVisitButton.gameObject.SetActive(false);
        return;
      }
    }

    public void SetRoomBuyDialogOKCommand(System.Action dst)
    {
      m_room_buy_dialog_ok_command = dst;
    }

    public void SetCancelButtonCommand(System.Action dst)
    {
      // Cancel runs the given action and then destroys this window. ClickBuyButton reuses this
      // path after a failed purchase.
      m_cancel_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        dst();
        Destroy(this.gameObject);
      };
    }

    public void SetSampleRoomButtonCommand(System.Action dst)
    {
      m_sampleRoomVisitButton.GetComponent<ActionCommandComponent>().action = () =>
      {
        ClickSampleRoomButton(dst);
      };
    }

    private void Start()
    {
      UpdateFocus();
    }

    private void UpdateFocus()
    {
      if (m_focus != null)
      {
        Destroy(m_focus.gameObject);
      }
        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }

    protected virtual GameObject[] GetFocusObjects()
    {
      // Vertical focus covers only Cancel and Buy, and the sample room button is left out of focus
      // navigation.
      return new GameObject[]
      {
        m_cancel_button.gameObject,
        m_buy_button.gameObject,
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
      OnChildClick(m_cancel_button.gameObject);
    }

    private void UpdateBuyButton()
    {
      m_buy_button.is_enabled = m_is_money_ok && m_is_level_ok;
    }

    private void ClickBuyButton()
    {
      // The GameObject is captured so the callbacks can test whether the window still exists
      // before hiding or destroying it.
      GameObject dst = this.gameObject;
      m_room_buy_manager.room_id = m_buy_room_id;
      m_room_buy_manager.BuyStart((result) =>
        {
          // The failure texts are the default, and only ServerApiResult.OK replaces them with the
          // success texts.
          string string_table_title = StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom_Failed);
          string string_table_message = StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom_RetryQuery);
          switch (result)
          {
            case ServerApiResult.OK:
              string_table_title = StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom_Success);
              string_table_message = StringTable.GetStringTable((int)StringTable.TableData.kWord_CreateMyRoom_End);
              break;
          }

          OKWindowWithMultiMessage.Create(() =>
            {
              // On success the OK command runs before the window is destroyed, and the builder
              // uses that command to open the menu window. Any other result acts like pressing
              // Cancel.
              switch (result)
              {
                case ServerApiResult.OK:
                  if (m_room_buy_dialog_ok_command != null)
                  {
                    m_room_buy_dialog_ok_command();
                  }
                  if (dst)
                  {
                    Destroy(dst);
                  }
                  break;
                default:
                  OnChildClick(m_cancel_button.gameObject);
                  break;
              }
            },
            string_table_title,
            string_table_message);

          // 親の下に置かれていると一回閉じれないので非アクティブにしておく
          if (dst)
          {
            dst.SetActive(false);
          }
        });
    }

    private void ClickSampleRoomButton(System.Action finish)
    {
      // The window is hidden during the question and shown again if the player declines.
      this.gameObject.SetActive(false);

      YesNoExec.Create((res) =>
      {
        if (res)
        {
          if(this.gameObject)
          {
            Destroy(this.gameObject);
          }

          // On yes the window is destroyed and a mapchange command is sent with the sample room's
          // field number, position and angle. Then finish runs.
          GameCommandApi.RequestCommand(
            "mapchange",
            sampleRoomInfo.field_no,
            sampleRoomInfo.position_x,
            sampleRoomInfo.position_y,
            sampleRoomInfo.position_z,
            sampleRoomInfo.angle);
          finish();
        }
        else
        {
          this.gameObject.SetActive(true);
        }
      },
      StringTable.GetStringTable((int)StringTable.TableData.kWord_MoveToSampleRoomChk),
      StringTable.GetStringTable((int)StringTable.TableData.kWord_MoveToMyRoomChk));
    }

  }
}
