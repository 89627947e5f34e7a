/*
 * Confirms opening a reward box for a gold fee. On start it fetches the player's status to learn
 * the money held and refreshes the reward info. It then works out the fee from how many boxes are
 * already open, and greys out the open button when the money falls short. Pressing open sends the
 * pay request for the target floor, hides this window and shows the outcome. The caller's callback
 * gets OK once the bag window that follows closes, or Cancel on failure, cancel or back key, and
 * this window then destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardOpenWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OpenButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_MessageTextLabel;

	[SerializeField]
	private UILabel m_OpenFeeLabel;

	[SerializeField]
	private UILabel m_OpenFeeTextLabel;

	[SerializeField]
	private UILabel m_PossessionLabel;

	[SerializeField]
	private UILabel m_PossessionTextLabel;

	[SerializeField]
	private UILabel m_PossessionShortageLabel;

	[SerializeField]
	private GameObject m_OpenButtonObj;

	[SerializeField]
	private UISlicedSprite m_OpenButtonBack;

	/// <summary>
	/// Dungeon data row for the reward manager's current dungeon; it supplies the base fee and the
	/// scale applied for each extra opened box.
	/// </summary>
	private ChallengeDungeonElement m_CDElement;

	private int m_OpenFee;

	private int m_HaveMoney;

	/// <summary>
	/// Floor number passed to the pay request and to the bag window; only Create sets it.
	/// </summary>
	private int m_ToFloorNo;

	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Tint for the open button's back and label while the fee is more than the money held.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32((byte)81, (byte)81, (byte)81, (byte)255);

	/// <summary>
	/// Instantiates the prefab under the UI root and stores the callback and floor before Start
	/// runs, because Start and the click handlers read them.
	/// </summary>
	public static ChallengeDungeonRewardOpenWindow Create(Action<GameConstants.WindowResult> in_result, int in_floor_no)
	{
		ChallengeDungeonRewardOpenWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonRewardOpenWindow").GetComponent<ChallengeDungeonRewardOpenWindow>();
		window.m_Result = in_result;
		window.m_ToFloorNo = in_floor_no;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3762000);
		m_OpenButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3763000);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common0002);
		m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3764000);
		m_OpenFeeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3765000);
		m_PossessionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3766000);
		m_PossessionShortageLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3767000);
		SetFocus();
	}

	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		// This exchange must finish first, because the fee comparison below reads the m_HaveMoney
		// value set in this callback.
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket charaStatus)
		{
			PlayerController.inst.playerStatus.UpdateStatus(charaStatus);
			m_HaveMoney = charaStatus.inHaveMoney;
			m_PossessionLabel.text = m_HaveMoney + "G";
		}, new ChrStatRequestPacket());
		yield return ChallengeDungeonRewardManager.inst.RewardInfoUpdate();
		ChallengeItemListResponse.BoxInfo[] rewardInfos = ChallengeDungeonRewardManager.inst.RewardInfos;
		m_CDElement = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(ChallengeDungeonRewardManager.inst.CDungeonNo);
		// Counts the boxes already opened; the count picks the fee.
		int openedCount = 0;
		foreach (ChallengeItemListResponse.BoxInfo boxInfo in rewardInfos)
		{
			if (boxInfo.is_opened)
			{
				openedCount++;
			}
		}
		// No opened box means the next open is free. Otherwise the base fee is scaled once for
		// each box beyond the first, flooring at every step. With open_fee 100 and scale 1.5, one
		// opened box costs 100, two cost 150 and three cost 225.
		if (openedCount <= 0)
		{
			m_OpenFee = 0;
		}
		else
		{
			m_OpenFee = m_CDElement.open_fee;
			for (int i = 1; i < openedCount; i++)
			{
				m_OpenFee = (int)Mathf.Floor((float)m_OpenFee * m_CDElement.open_fee_scale);
			}
		}
		// Turning off the collider makes the open button unclickable; the shortage note and a red
		// fee are shown. The else branch restores the clickable white look.
		if (m_OpenFee > m_HaveMoney)
		{
			m_PossessionShortageLabel.enabled = true;
			m_OpenButtonObj.GetComponent<Collider>().enabled = false;
			m_OpenButtonBack.color = OFF_BUTTON_COLOR;
			m_OpenButtonLabel.color = OFF_BUTTON_COLOR;
			m_OpenFeeLabel.text = "[FF0000]" + m_OpenFee + "G";
		}
		else
		{
			m_PossessionShortageLabel.enabled = false;
			m_OpenButtonObj.GetComponent<Collider>().enabled = true;
			m_OpenButtonBack.color = Color.white;
			m_OpenButtonLabel.color = Color.white;
			m_OpenFeeLabel.text = m_OpenFee + "G";
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator RewardOpenTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Stays Fail unless the callback reports otherwise.
		ServerApiResult resValue = ServerApiResult.Fail;
		yield return CommonApi.ChallengeItemPayStart(delegate(ServerApiResult payResult)
		{
			resValue = payResult;
		}, m_ToFloorNo);
		CommonUtilBase.DeleteConnectDialog();
		// The window is hidden, not destroyed, so the callbacks below can still report to m_Result
		// and destroy it later.
		base.gameObject.SetActive(false);
		if (resValue == ServerApiResult.Success)
		{
			OkWindowExec okw = OkWindowExec.Create(delegate(bool res)
			{
			}, StringTable.GetStringTable(StringTable.TableData.Window3762000), StringTable.GetStringTable(StringTable.TableData.Window3778000));
			// Waits until the OK window is destroyed; Unity's destroyed-object comparison then
			// makes the reference equal null.
			while (okw != null)
			{
				yield return null;
			}
			// Opening succeeded, so the bag window follows, and the caller is told OK only when
			// that window closes.
			ChallengeDungeonRewardBagWindow.Create(delegate(GameConstants.WindowResult bagResult)
			{
				if (m_Result != null)
				{
					m_Result(GameConstants.WindowResult.OK);
				}
				UnityEngine.Object.Destroy(base.gameObject);
			}, m_ToFloorNo);
		}
		else
		{
			OkWindowExec okw = OkWindowExec.Create(delegate(bool res)
			{
				if (m_Result != null)
				{
					m_Result(GameConstants.WindowResult.Cancel);
				}
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.Window3762000), StringTable.GetStringTable(StringTable.TableData.Window3779000));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are told apart by GameObject name, so the prefab's button names must match these
		// cases.
		switch (component.name)
		{
		case "OpenButton":
			yield return CommonUtilBase.StartCoroutine(RewardOpenTask());
			break;
		case "CancelButton":
			m_Result(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists, so the back key does not close this window
		// underneath an overlay.
		if (!OverlayUiPanelControl.isExist)
		{
			m_Result(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.MANUAL, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_OpenButtonObj);
		// The cancel button is reached through its label's parent.
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
