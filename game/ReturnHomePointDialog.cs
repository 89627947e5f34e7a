/*
 * Runs the dialog shown while the player character is dead: it counts down to an automatic return
 * and, depending on field rules and active event controllers, offers a return button and a revival
 * item button. CreateDialog instantiates the panel, and Init chooses the mode, the countdown
 * deadline and the wording. Update refreshes the remaining seconds each frame and closes the
 * dialog once the player is alive again or the deadline passes, reporting the outcome through the
 * action callback as a NetManager.ReturnType. While a confirmation or purchase dialog is open, the
 * panel is hidden, and SetDialogVisible later resumes the countdown from the seconds that were
 * left.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using System;

public class ReturnHomePointDialog : UGUI.UIPanel
{
	[SerializeField] protected Text m_MessageRemainTimeLabel;
	[SerializeField] Button m_ReturnButton;
	[SerializeField] Button m_ItemBuyButton;
	[SerializeField] protected Text m_ItemBuyButtonLabel;
	[SerializeField] protected Text m_ReturnButtonLabel;
	[SerializeField] protected Text m_Message1Label;
	[SerializeField] GameObject m_ButtonsRoot;
	[SerializeField] protected Text m_Message2Label;

	/// <summary>
	/// Holds an absolute Time.time deadline rather than a start time; SetDialogVisible moves it
	/// forward whenever the dialog is shown again.
	/// </summary>
	protected float		m_AutoReturnStartTime;
	readonly float		AUTO_PV_WAIT_TIME = 10;
	protected readonly float		AUTO_RETURN_WAIT_TIME = 180;
	protected FieldElement		m_FieldEle;
	protected int				m_RemainTime;
	/// <summary>
	/// True for both the button-less layout and the PVP layout; it makes the buttons act at once
	/// instead of asking for confirmation or opening the purchase dialog.
	/// </summary>
	private bool				m_IsPvMode;
	protected bool				m_IsCountStop;
	protected Action<NetManager.ReturnType> action = null;
	public static ReturnHomePointDialog CreateDialog(Action<NetManager.ReturnType> in_action)
	{
		var ps = UIUtil.CreatePanelUI<ReturnHomePointDialog>("UGUI/ReturnHomePointDialog/ReturnHomePointDialog", CanvasManager.Layer.Resource);
		ps.Init(in_action);
		return ps;
	}

	//--------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	void Init(Action<NetManager.ReturnType> in_action)
	{
		action = in_action;
		m_ItemBuyButtonLabel.text	= UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.RETURN_ITEM_PURCHASE));
		m_ReturnButtonLabel.text	= UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.RETURN));
		m_Message1Label.text		= UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.RETURN_SELECT_CAUTION));
		m_FieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
		int eventstaffType = NetManager.inst.mainPlayer.FieldPlayerCtrl.EventstaffType;
		// The checks run in priority order. Any listed controller or manager being present, or a
		// PF field, removes the buttons before the field rule is looked at. A revivable PVE field
		// falls through every branch and keeps the normal buttons.
		if( DefenseController.instance != null || TowerAttackController.m_inst != null || TechBattleRoomController.instance != null || m_FieldEle.field_type == FieldType.PF || GameSystem.inst.battleRoyaleEventController != null || GameSystem.inst.asfGuildBattleEventController != null || NicoEventMenuManager.m_instance != null )
		{
			CreatePvMode();
		}
		else  if(m_FieldEle.field_rule == FieldVsRule.PVP && m_FieldEle.field_type != FieldType.RADE)
		{
			CreatePvpMode();
		}
		else  if(m_FieldEle.field_rule != FieldVsRule.PVE)
		{
			CreatePvMode();
		}
		else if(!m_FieldEle.is_revive)
		{
			UnReviveMode();
		}
		// For example, a revivable PVE field with no DEATH_WAIT_SECOND constant puts the deadline
		// 180 seconds ahead, so the first label shows 180.
		m_AutoReturnStartTime = Time.time + GetAutoReturnTime();
		// Fields with a PVP or PVE rule or of type SINRYU use the return-home wording, except
		// battle royal, guild battle and castle tournament fields; all others use the
		// return-to-field wording. Update repeats the same test.
		if (m_FieldEle.field_type !=      FieldType.BATTLE_ROYAL &&	   m_FieldEle.field_type != FieldType.GUILD_BATTLE &&
		    m_FieldEle.field_type != FieldType.CASTLE_TOURNAMENT &&
		    (m_FieldEle.field_rule == FieldVsRule.PVP || m_FieldEle.field_rule == FieldVsRule.PVE || m_FieldEle.field_type == FieldType.SINRYU)) {
			m_MessageRemainTimeLabel.text = 
				string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTO_RETURN_HOME)), 
				              " <color=#ff4444>" + (int)(m_AutoReturnStartTime - Time.time) + " </color>");
		} else {
			m_MessageRemainTimeLabel.text = 
				string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTO_RETURN_FIELD)), 
				              " <color=#ff4444>" + (int)(m_AutoReturnStartTime - Time.time) + " </color>");
		}
		// While a Nico event is running, this replaces the wording chosen above and uses the field
		// wording only when the player's EventstaffType is above zero.
		if (NicoEventMenuManager.m_instance != null)
		{
			m_MessageRemainTimeLabel.text = 
				string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(eventstaffType > 0 ?
				                                                                   StringTable.TableData.AUTO_RETURN_FIELD :
				                                                                   StringTable.TableData.AUTO_RETURN_HOME)), 
				              " <color=#ff4444>" + (int)(m_AutoReturnStartTime - Time.time) + " </color>");
		}
	}

	//--------------------------------------------------------
	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake()
	{
		m_ItemBuyButton.onClick.AddListener(OnClickItemBuyButton);
		m_ReturnButton.onClick.AddListener(OnClickReturnButton);
	}


	//--------------------------------------------------------
	/// <summary>
	/// Updete
	/// </summary>
	protected virtual void Update()
	{
		// Fires on the first frame the player is no longer dead and reports ReviveItem. Because
		// Destroy takes effect only after the frame's updates, the rest of this Update still runs
		// once.
		if( gameObject.activeSelf && !PlayerController.inst.IsDead )
		{
			if (action != null)
			{
				action(NetManager.ReturnType.ReviveItem);
			}
			Exit();
		}
		if (m_IsCountStop) return;
		m_RemainTime = (int)(m_AutoReturnStartTime - Time.time);
		if( m_RemainTime < 0 )
		{
			m_RemainTime = 0;
		}
		int eventstaffType = NetManager.inst.mainPlayer.FieldPlayerCtrl.EventstaffType;
		// During a Nico event with a positive EventstaffType, the field wording is used, and
		// expiry only closes the dialog without calling the action.
		bool isNicoEvent = NicoEventMenuManager.m_instance != null && eventstaffType > 0;
		if(isNicoEvent)
		{
			string message = string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTO_RETURN_FIELD)), 
			                               " <color=#ff4444>" + m_RemainTime + " </color>");
			m_MessageRemainTimeLabel.text = message;
			if(m_AutoReturnStartTime < Time.time)
			{
				Exit();
			}	
		}
		else
		{
			if (m_FieldEle.field_type !=      FieldType.BATTLE_ROYAL &&	   m_FieldEle.field_type != FieldType.GUILD_BATTLE &&
			    m_FieldEle.field_type != FieldType.CASTLE_TOURNAMENT &&
			    (m_FieldEle.field_rule == FieldVsRule.PVP || m_FieldEle.field_rule == FieldVsRule.PVE || m_FieldEle.field_type == FieldType.SINRYU)) {
				string message = string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTO_RETURN_HOME)), 
				                               " <color=#ff4444>" + m_RemainTime + " </color>");
				m_MessageRemainTimeLabel.text = message;
				if(m_AutoReturnStartTime < Time.time)
				{
					// In return-home fields, expiry reports Return only if the player is still
					// dead at that moment; otherwise the dialog just closes.
					if(PlayerController.inst.IsDead)
					{
						action(NetManager.ReturnType.Return);
					}
					Exit();
			
				}
			}
			else
			{
				string message = string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTO_RETURN_FIELD)), 
				                               " <color=#ff4444>" + m_RemainTime + " </color>");
				m_MessageRemainTimeLabel.text = message;
				if(m_AutoReturnStartTime < Time.time)
				{
					Exit();
				}
			}
		}
	}

	//--------------------------------------------------------
	/// <summary>
	/// BackKey
	/// </summary>
	public override bool OnBackKey()
	{
		// The Unity object check fails once a button-less mode has destroyed m_ButtonsRoot, so the
		// back key then triggers nothing; true is returned either way.
		if (m_ButtonsRoot)
			OnClickReturnButton();
		return true;
	}

	//--------------------------------------------------------
	/// <summary>
	/// 終了
	/// </summary>
	protected void Exit()
	{
		Destroy(gameObject);
	}

	//--------------------------------------------------------
	/// <summary>
	/// Pvpダイアログ生成
	/// </summary>
	void CreatePvpMode()
	{
		m_IsPvMode = true;
		m_ItemBuyButtonLabel.text	= UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.PV_ITEM_PURCHASE));
		m_ReturnButtonLabel.text	= UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.LOCAL_RETURN));
	}

	//--------------------------------------------------------
	/// <summary>
	/// Pvダイアログ生成
	/// </summary>
	void CreatePvMode()
	{
		m_IsPvMode  = true;
		Destroy(m_ButtonsRoot);
	}

	//--------------------------------------------------------
	/// <summary>
	/// ダイアログ表示 
	/// </summary>
	public void SetDialogVisible(bool visible)
	{
		if(visible)
		{
			gameObject.SetActive(true);
			m_IsCountStop = false;
			// Rebuilds the deadline from the seconds last shown, so time spent hidden is not
			// counted: with 47 seconds left, hiding for 30 seconds and showing again still leaves
			// 47. Update does not run while the object is inactive.
			m_AutoReturnStartTime = Time.time + m_RemainTime;
		}
		else
		{
			m_IsCountStop = false;
			gameObject.SetActive(false);
		}
	}
	
	//--------------------------------------------------------
	/// <summary>
	/// 戻るボタン
	/// </summary>
	protected virtual void OnClickReturnButton()
	{
		// Acts only while the player is dead. In the normal mode, the dialog and the main UI are
		// hidden during a confirmation whose text depends on the field's death penalty flag. Yes
		// reports Return and closes; no restores both.
		if(PlayerController.inst.IsDead)
		{
			SetDialogVisible(false);
			UIManager.MainUIVisible = false;
			if(!m_IsPvMode)
			{
				YesNoExec yne = 
					YesNoExec.Create((result) => 
					                 {
						if( result )
						{
							action(NetManager.ReturnType.Return);
							Exit();
						}
						else { SetDialogVisible(true); UIManager.MainUIVisible = true; }
					}, StringTable.GetStringTable(StringTable.TableData.LOCAL_RETURN_APPROVAL_TITLE),
					                 StringTable.GetStringTable(m_FieldEle.is_death_Penalty ? 
					                                            StringTable.TableData.LOCAL_RETURN_APPROVAL_TEXT_PENATLY :
					                                            StringTable.TableData.LOCAL_RETURN_APPROVAL_TEXT_NORMAL));
				CommonApiBase.AddDeleteUIObject(yne.gameObject);
			}	
			else
			{
				action(NetManager.ReturnType.Return);
				Exit();
			}
		}
	}
	
	//--------------------------------------------------------
	/// <summary>
	/// アイテム購入
	/// </summary>
	protected virtual void OnClickItemBuyButton()
	{
		// In the normal mode this opens the revival item purchase dialog with this panel and the
		// main UI hidden. Other reports ReviveItem and Back reports Retry, both closing the
		// dialog; any other result shows the panel again with its countdown resumed.
		if (!m_IsPvMode)
		{
			if(PlayerController.inst.IsDead)
			{
				UIManager.MainUIVisible = false;
				SetDialogVisible(false);
				RevivalItemBuyDialog.Create((GameConstants.WindowResult res) =>
				                            {
					if(res == GameConstants.WindowResult.Other)
					{
						// 復活
						if (action != null)
						{
							action(NetManager.ReturnType.ReviveItem);
						}
						Exit();
					}
					else if( res == GameConstants.WindowResult.Back )
					{
						// リトライ
						if (action != null)
						{
							action(NetManager.ReturnType.Retry);
						}
						Exit();
					}
					else 
					{ 
						SetDialogVisible(true);
					}
					UIManager.MainUIVisible = true;
				});
			}
		}	
		else
		{
			// In the PVP layout, the revive is reported directly, and the dialog closes even if
			// the player is already alive.
			if(PlayerController.inst.IsDead)
			{
				action(NetManager.ReturnType.Revive);
			}
			Exit();
		}
	}

	//イベント中不可時
	void UnReviveMode()
	{
		Destroy(m_ButtonsRoot);
		// With the buttons gone, the remaining-time label moves to y -193, and the second message,
		// chosen by the death penalty flag, is shown.
		m_MessageRemainTimeLabel.rectTransform.SetAnchoredPosY(-193);
		m_Message2Label.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(
				m_FieldEle.is_death_Penalty ?
				StringTable.TableData.AUTO_RETURN_MESSAGE_END : // デスペナ
				StringTable.TableData.AUTO_RETURN_MESSAGE_END_BAR));
		m_Message2Label.gameObject.SetActive(true);
	}

	//--------------------------------------------------------
	/// <summary>
	/// 自動戻り時間
	/// </summary>
	float GetAutoReturnTime()
	{
		// Returns seconds from constants, with fixed fallbacks. PF fields and the listed events
		// use PV_DEATH_WAIT_SECOND or 10. PVE fields, and PVP fields other than RADE, use
		// DEATH_WAIT_SECOND or 180 when revivable and NOT_REVIVE_DEATH_WAIT_SECOND or 10
		// otherwise, provided no DefenseController, TowerAttackController or
		// TechBattleRoomController is active. Everything else reaches the final block, which uses
		// PV_DEATH_WAIT_SECOND or 10.
		if (m_FieldEle.field_type == FieldType.PF || GameSystem.inst.battleRoyaleEventController != null || GameSystem.inst.asfGuildBattleEventController != null || NicoEventMenuManager.m_instance != null) {
			int? wait = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.PV_DEATH_WAIT_SECOND);
			return wait.HasValue ? wait.Value : AUTO_PV_WAIT_TIME;
		}
		else if (m_FieldEle.field_rule == FieldVsRule.PVE || (m_FieldEle.field_rule == FieldVsRule.PVP && m_FieldEle.field_type != FieldType.RADE)) {
			if (DefenseController.instance == null && TowerAttackController.m_inst == null && TechBattleRoomController.instance == null)
			{
				string key = m_FieldEle.is_revive ? GameConstants.DEATH_WAIT_SECOND : GameConstants.NOT_REVIVE_DEATH_WAIT_SECOND;
				int? wait = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(key);
				return wait.HasValue ? wait.Value : m_FieldEle.is_revive ? AUTO_RETURN_WAIT_TIME : AUTO_PV_WAIT_TIME;
			}
		}
		{
			int? wait = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.PV_DEATH_WAIT_SECOND);
			return wait.HasValue ? wait.Value : AUTO_PV_WAIT_TIME;
		}
	}
}
