/*
 * Drives the pet storage window: it pages the player's pets through a fixed pool of ten reusable
 * bars and fills the right-hand panel for the selected pet. Clicking a bar or changing page runs
 * RightInfoUpdate, which loads the status text and model and decides which action buttons are
 * enabled. Actions (take along, send back, favourite) talk to the server, hide this window behind
 * a result dialog, and reload everything through InfoUpdate when it closes. Synthesis, evolution
 * and selling hand off to other windows and report OK through m_Result, after which this window is
 * destroyed. The shared m_IsClick flag stops a second action from starting while one is running.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PaidShop;

public class PetBoxWindow : UiPanelControl
{
	/// <summary>
	/// Chosen in RightInfoUpdate from the selected pet's level, and read by the CreateButton branch
	/// to decide which window opens.
	/// </summary>
	private enum SynEvoMode
	{
		Synthesis,
		Evolution
	}

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_ExtensionButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	/// <summary>
	/// Both the size of the bar pool and the page size, so bar i on page p shows m_PetDatas[(p - 1)
	/// * 10 + i].
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	private List<PetBar> m_PetBarList;

	private GameObject m_BarPrefab;

	private PetBar m_SelectBar;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_PreviewButtonLabel;

	[SerializeField]
	private UILabel m_StatusButtonLabel;

	[SerializeField]
	private UILabel m_StrollButtonLabel;

	[SerializeField]
	private UILabel m_CreateButtonLabel;

	[SerializeField]
	private UILabel m_FavoriteButtonLabel;

	[SerializeField]
	private UILabel m_SellButtonLabel;

	[SerializeField]
	private UISprite m_PreviewButtonBack;

	[SerializeField]
	private UISprite m_StatusButtonBack;

	[SerializeField]
	private UISprite m_StrollButtonBack;

	[SerializeField]
	private UISprite m_CreateButtonBack;

	[SerializeField]
	private UISprite m_SellButtonBack;

	[SerializeField]
	private UIButtonColor m_StrollButtonColor;

	[SerializeField]
	private UIButtonColor m_CompoundButtonColor;

	[SerializeField]
	private UIButtonColor m_FavoriteButtonColor;

	[SerializeField]
	private UIButtonColor m_SellButtonColor;

	[SerializeField]
	private GameObject m_PreviewModeObj;

	[SerializeField]
	private PetViewer m_PetViewer;

	[SerializeField]
	private GameObject m_StatusModeObj;

	[SerializeField]
	private ItemDescPanel m_StateDescPanel;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";

	private readonly string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	private PetData[] m_PetDatas;

	/// <summary>
	/// The pet currently taken along, or null when there is none; RightInfoUpdate and the
	/// StrollButton branch compare its pet_uid with the selection to choose between sending back
	/// and taking along.
	/// </summary>
	private PetData? m_TakePetData;

	/// <summary>
	/// Null until the first bar is clicked; UpdateBar uses null to auto-select the first bar on the
	/// page, and PetLeaveTask clears it so the list reselects from the top.
	/// </summary>
	private PetData? m_SelectPetData;

	private PetsElement m_SelectPetEle;

	private PetManageWindow.WindowMode m_SelectMode;

	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Set while a dialog, server call or detail load is in progress; ClickBar and OnClickTask
	/// ignore input while it is true.
	/// </summary>
	private bool m_IsClick;

	private SynEvoMode m_SynEvoMode;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Awake runs while the prefab is instantiated, so the bar pool and labels already exist when
	/// Init fills them; Start runs later and forces Preview mode.
	/// </summary>
	public static PetBoxWindow Create(Action<GameConstants.WindowResult> result, PetData[] datas, PetData? take_pet)
	{
		GameObject ui_panel = CommonApi.CreateUi("UI Root (2D)", "ui/PetWindow/PetBoxWindow");
		PetBoxWindow window = ui_panel.GetComponent<PetBoxWindow>();
		window.Init(result, datas, take_pet);
		return window;
	}

	private void Init(Action<GameConstants.WindowResult> result, PetData[] datas, PetData? take_pet)
	{
		m_Result = result;
		m_PetDatas = datas;
		m_TakePetData = take_pet;
		// Page count comes from the pet count and ten bars per page, and the view always starts on
		// page 1.
		m_BarPageCtrl.CalcMaxPage(m_PetDatas.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		StartCoroutine(BoxAmountUpdate());
		UpdateBar();
	}

	protected override void Awake()
	{
		// Only direct children get a redirect component; the button names matched in OnClickTask
		// belong to these children.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			AddRedirectComponentToChild(base.transform.GetChild(i).gameObject);
		}
		base.inputEvent += delegate
		{
			BackEvent();
		};
		m_PetBarList = new List<PetBar>();
		m_BarPrefab = Resources.Load("ui/PetWindow/PetBar") as GameObject;
		m_IsClick = false;
		m_ExtensionButtonLabel.text = StringTable.GetStringTable(3944);
		m_BackButtonLabel.text = StringTable.GetStringTable(1);
		m_PreviewButtonLabel.text = StringTable.GetStringTable(3923);
		m_StatusButtonLabel.text = StringTable.GetStringTable(3924);
		m_StrollButtonLabel.text = StringTable.GetStringTable(3945);
		m_CreateButtonLabel.text = StringTable.GetStringTable(3946);
		m_FavoriteButtonLabel.text = StringTable.GetStringTable(3947);
		m_SellButtonLabel.text = StringTable.GetStringTable(3948);
		CreateBar();
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickBar(bar);
		};
		// Platforms flagged to skip the paid shop hide the whole extension button rather than just
		// disabling it.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ExtensionButtonLabel.transform.parent != null)
		{
			m_ExtensionButtonLabel.transform.parent.gameObject.SetActive(false);
		}
		SetFocus();
	}

	private void Start()
	{
		SetRightWindowMode(PetManageWindow.WindowMode.Preview);
	}

	/// <summary>
	/// Full refresh after an action: clears the cached lists, reapplies the current right-hand
	/// mode, reloads the box count and then the pet list in sequence, and jumps back to page 1. The
	/// selected pet's uid is kept unless the caller cleared it, so UpdateBar reselects it if it
	/// appears on page 1.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		m_PetDatas = null;
		m_TakePetData = null;
		SetRightWindowMode(m_SelectMode);
		yield return BoxAmountUpdate();
		yield return PetManageWindow.GetPetList(delegate(List<PetData> pets, PetData? takePet)
		{
			m_PetDatas = pets.ToArray();
			m_TakePetData = takePet;
		});
		m_BarPageCtrl.CalcMaxPage(m_PetDatas.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		CommonUtilBase.DeleteConnectDialog();
		UpdateBar();
	}

	/// <summary>
	/// Shared by Init and InfoUpdate; the server callback formats the current count and maximum
	/// into the left title.
	/// </summary>
	private IEnumerator BoxAmountUpdate()
	{
		yield return CommonApi.PetGetBoxAmountStart(delegate(int amount, int max)
		{
			m_LeftTitleLabel.text = string.Format(StringTable.GetStringTable(3943), amount, max);
		});
	}

	/// <summary>
	/// Creates the ten bars once; they start inactive and are only shown, hidden and refilled by
	/// UpdateBar, never recreated.
	/// </summary>
	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			PetBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();
			// Each bar gets a drag-contents component tied to the scroll panel, so dragging on a
			// bar scrolls the list.
			bar.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_PetBarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// Example: page 2 with 13 pets gives a start index of 10, so bars 0 to 2 show pets 10 to 12
	/// and bars 3 to 9 are hidden.
	/// </summary>
	private void UpdateBar()
	{
		int firstIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int index = firstIndex + i;
			if (index < m_PetDatas.Length)
			{
				m_PetBarList[i].gameObject.SetActive(true);
				m_PetBarList[i].PetData = m_PetDatas[index];
				// With nothing selected, the first visible bar is clicked. StartCoroutine runs
				// RightInfoUpdate up to its first yield, which already stores the selection and
				// sets m_IsClick, so later bars neither match nor get clicked. If the selected pet
				// is on another page, every bar is simply drawn unselected.
				if (!m_SelectPetData.HasValue)
				{
					ClickBar(m_PetBarList[i].gameObject);
				}
				else if (m_SelectPetData.Value.pet_uid == m_PetDatas[index].pet_uid)
				{
					ClickBar(m_PetBarList[i].gameObject);
				}
				else
				{
					m_PetBarList[i].ChangeColor(false);
				}
			}
			else
			{
				m_PetBarList[i].gameObject.SetActive(false);
			}
		}
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// Does nothing while another load or action is running, so a click during RightInfoUpdate
	/// keeps the previous highlight and details.
	/// </summary>
	private void ClickBar(GameObject barObject)
	{
		if (!(barObject == null) && !m_IsClick)
		{
			PetBar bar = barObject.GetComponent<PetBar>();
			if (!(bar == null))
			{
				if (m_SelectBar != null)
				{
					m_SelectBar.ChangeColor(false);
				}
				bar.ChangeColor(true);
				m_SelectBar = bar;
				StartCoroutine(RightInfoUpdate(bar.PetData, bar.Element));
			}
		}
	}

	/// <summary>
	/// Loads the status text and then the 3D model one after the other under a connect dialog, then
	/// sets the action buttons. A pet that is not the taken one but has a non-zero taking_mode gets
	/// take-along and sell disabled. Locked pets always lose the sell button because that check
	/// runs last.
	/// </summary>
	private IEnumerator RightInfoUpdate(PetData data, PetsElement ele)
	{
		m_IsClick = true;
		CommonUtilBase.CreateConnectDialog();
		m_SelectPetData = data;
		m_SelectPetEle = ele;
		m_RightTitleLabel.text = PetStatusWindow.GetPetNameText(data, ele);
		yield return PetStatusWindow.GetStatusText(delegate(string text)
		{
			m_StateDescPanel.DescText = text;
		}, data);
		yield return m_PetViewer.InitTask(ele);
		// The taken pet keeps the stroll button enabled, but it switches to its other label, and
		// OnClickTask turns a press into a send-back.
		if (m_TakePetData.HasValue && m_TakePetData.Value.pet_uid == data.pet_uid)
		{
			m_StrollButtonLabel.text = StringTable.GetStringTable(3953);
			StrollButtonEnable(true);
			SellButtonEnable(false);
		}
		else if (data.taking_mode != 0)
		{
			m_StrollButtonLabel.text = StringTable.GetStringTable(3945);
			StrollButtonEnable(false);
			CreateButtonEnable(false);
			SellButtonEnable(false);
		}
		else
		{
			m_StrollButtonLabel.text = StringTable.GetStringTable(3945);
			StrollButtonEnable(true);
			SellButtonEnable(true);
		}
		// Below its maximum level the pet offers synthesis; at its maximum level the button
		// switches to evolution and is enabled only when a next-rank pet exists.
		if (data.st_lv < m_SelectPetEle.max_lv)
		{
			m_CreateButtonLabel.text = StringTable.GetStringTable(3946);
			CreateButtonEnable(true);
			m_SynEvoMode = SynEvoMode.Synthesis;
		}
		else
		{
			m_CreateButtonLabel.text = StringTable.GetStringTable(3987);
			CreateButtonEnable(GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(ele) != null);
			m_SynEvoMode = SynEvoMode.Evolution;
		}
		if (data.lock_flg)
		{
			m_FavoriteButtonLabel.text = StringTable.GetStringTable(3965);
			SellButtonEnable(false);
		}
		else
		{
			m_FavoriteButtonLabel.text = StringTable.GetStringTable(3947);
		}
		CommonUtilBase.DeleteConnectDialog();
		m_IsClick = false;
	}

	/// <summary>
	/// Only one of the preview and status panels is active at a time; the model renders only in
	/// Preview, so the dialog code restores the model only when this mode is Preview.
	/// </summary>
	private void SetRightWindowMode(PetManageWindow.WindowMode mode)
	{
		m_SelectMode = mode;
		if (m_SelectMode == PetManageWindow.WindowMode.Preview)
		{
			m_StatusModeObj.SetActive(false);
			m_PreviewModeObj.SetActive(true);
			m_PetViewer.EnableModel = true;
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else
		{
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			m_PetViewer.EnableModel = false;
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	/// <summary>
	/// When another pet is already taken along, the player first confirms swapping it for the
	/// selected one; declining restores the model and ends without a server call.
	/// </summary>
	private IEnumerator PetStrollTask()
	{
		m_IsClick = true;
		string title = string.Empty;
		string text = string.Empty;
		if (m_TakePetData.HasValue)
		{
			bool yes_no = false;
			PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_TakePetData.Value.pet_no);
			m_PetViewer.EnableModel = false;
			YesNoExec dialog = YesNoExec.Create(delegate(bool res)
			{
				yes_no = res;
			}, StringTable.GetStringTable(3949), string.Format(StringTable.GetStringTable(3950), ele.pet_name, m_SelectPetEle.pet_name));
			dialog.SetButtonText(StringTable.GetStringTable(3951), StringTable.GetStringTable(2));
			// A destroyed Unity object compares as false, so this loop waits until the dialog has
			// closed itself.
			while (dialog)
			{
				yield return null;
			}
			if (!yes_no)
			{
				if (m_SelectMode == PetManageWindow.WindowMode.Preview)
				{
					m_PetViewer.EnableModel = true;
				}
				m_IsClick = false;
				yield break;
			}
		}
		CommonUtilBase.CreateConnectDialog();
		bool isOk = false;
		// Only a CHG_TAKE_PET result counts as success; any other result shows the failure text.
		yield return CommonApi.PetChangeTakingStart(delegate(ServerApiResult result)
		{
			if (result == ServerApiResult.CHG_TAKE_PET)
			{
				isOk = true;
			}
		}, m_SelectPetData.Value.pet_uid, true);
		if (isOk)
		{
			title = StringTable.GetStringTable(3949);
			// Stat bonuses are listed only when non-zero and are wrapped in NGUI colour codes:
			// yellow for the bonus block, then white again. If no info comes back, the message
			// holds only the closing line.
			yield return CommonApi.PetGetStatusEffectStart(delegate(PetGetStatusEffectResponse.Info? info)
			{
				if (info.HasValue)
				{
					text = "[FFFF00]" + StringTable.GetStringTable(3966) + "\n";
					if (info.Value.add_hp != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1300) + ":{0} ", info.Value.add_hp);
					}
					if (info.Value.add_sp != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1301) + ":{0} ", info.Value.add_sp);
					}
					if (info.Value.add_str != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1275) + ":{0} ", info.Value.add_str);
					}
					if (info.Value.add_vit != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1277) + ":{0} ", info.Value.add_vit);
					}
					if (info.Value.add_int != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1276) + ":{0} ", info.Value.add_int);
					}
					if (info.Value.add_men != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1278) + ":{0} ", info.Value.add_men);
					}
					if (info.Value.add_dex != 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_1279) + ":{0} ", info.Value.add_dex);
					}
					text += "[FFFFFF]\n\n";
				}
			}, m_SelectPetData.Value.pet_uid);
			text += string.Format(StringTable.GetStringTable(3952), m_SelectPetEle.pet_name);
			// The player's pet controller is created on first use and reinitialised with the new
			// pet otherwise.
			if (PlayerController.inst.PetCtrl == null)
			{
				PlayerController.inst.PetCtrl = PetController.Create(PlayerController.inst, m_SelectPetEle);
			}
			else
			{
				PlayerController.inst.PetCtrl.Init(PlayerController.inst, m_SelectPetEle);
			}
		}
		else
		{
			title = StringTable.GetStringTable(3949);
			text = StringTable.GetStringTable(3959);
		}
		CommonUtilBase.DeleteConnectDialog();
		// The window stays hidden while the result dialog is up; closing the dialog shows it again
		// and reloads all data.
		OkWindowExec.Create(delegate
		{
			base.gameObject.SetActive(true);
			StartCoroutine(InfoUpdate());
			m_IsClick = false;
		}, title, text);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends the selected pet back with taking set to false. On success the player's pet controller
	/// is deleted. In either case the selection is cleared afterwards, so the refreshed list
	/// selects the first pet again.
	/// </summary>
	private IEnumerator PetLeaveTask()
	{
		m_IsClick = true;
		CommonUtilBase.CreateConnectDialog();
		string title = string.Empty;
		string text = string.Empty;
		yield return CommonApi.PetChangeTakingStart(delegate(ServerApiResult result)
		{
			if (result == ServerApiResult.CHG_TAKE_PET)
			{
				title = StringTable.GetStringTable(3953);
				text = string.Format(StringTable.GetStringTable(3954), m_SelectPetEle.pet_name);
				if (PlayerController.inst.PetCtrl != null)
				{
					PlayerController.inst.PetCtrl.Delete();
				}
			}
			else
			{
				title = StringTable.GetStringTable(3953);
				text = StringTable.GetStringTable(3960);
			}
		}, m_SelectPetData.Value.pet_uid, false);
		CommonUtilBase.DeleteConnectDialog();
		OkWindowExec.Create(delegate
		{
			base.gameObject.SetActive(true);
			m_SelectPetData = null;
			StartCoroutine(InfoUpdate());
			m_IsClick = false;
		}, title, text);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Toggles the lock: a locked pet is offered unlocking and an unlocked one locking. lock_state
	/// holds the requested new state and picks the success or failure text after the server reply.
	/// </summary>
	private IEnumerator FavoriteTask()
	{
		if (!m_SelectPetData.HasValue)
		{
			yield break;
		}
		m_IsClick = true;
		string title = string.Empty;
		string text = string.Empty;
		bool yes_no = false;
		bool lock_state = true;
		if (m_SelectPetData.Value.lock_flg)
		{
			title = StringTable.GetStringTable(3957);
			text = string.Format(StringTable.GetStringTable(3958), m_SelectPetEle.pet_name);
			lock_state = false;
		}
		else
		{
			title = StringTable.GetStringTable(3955);
			text = string.Format(StringTable.GetStringTable(3956), m_SelectPetEle.pet_name);
			lock_state = true;
		}
		m_PetViewer.EnableModel = false;
		YesNoExec dialog = YesNoExec.Create(delegate(bool res)
		{
			yes_no = res;
		}, title, text);
		while (dialog)
		{
			yield return null;
		}
		if (!yes_no)
		{
			if (m_SelectMode == PetManageWindow.WindowMode.Preview)
			{
				m_PetViewer.EnableModel = true;
			}
			m_IsClick = false;
		}
		else
		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.PetChangeLockStart(delegate(ServerApiResult result)
			{
				if (result == ServerApiResult.CHG_LOCK_PET)
				{
					text = ((!lock_state) ? StringTable.GetStringTable(3963) : StringTable.GetStringTable(3961));
				}
				else
				{
					text = ((!lock_state) ? StringTable.GetStringTable(3964) : StringTable.GetStringTable(3962));
				}
			}, m_SelectPetData.Value.pet_uid, lock_state);
			CommonUtilBase.DeleteConnectDialog();
			OkWindowExec.Create(delegate
			{
				base.gameObject.SetActive(true);
				StartCoroutine(InfoUpdate());
				m_IsClick = false;
			}, title, text);
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The three enable helpers grey out the label and background and switch the parent's collider
	/// off. OnChildClick then ignores the button, and Cancel on the button colour resets its press
	/// tint to grey.
	/// </summary>
	private void StrollButtonEnable(bool enable)
	{
		Color color = ((!enable) ? BUTTON_OFF_COLOR : Color.white);
		m_StrollButtonLabel.color = color;
		m_StrollButtonBack.color = color;
		m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		if (!enable)
		{
			m_StrollButtonColor.Cancel(color);
		}
	}

	private void CreateButtonEnable(bool enable)
	{
		Color color = ((!enable) ? BUTTON_OFF_COLOR : Color.white);
		m_CreateButtonLabel.color = color;
		m_CreateButtonBack.color = color;
		m_CreateButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		if (!enable)
		{
			m_CompoundButtonColor.Cancel(color);
		}
	}

	private void SellButtonEnable(bool enable)
	{
		Color color = ((!enable) ? BUTTON_OFF_COLOR : Color.white);
		m_SellButtonLabel.color = color;
		m_SellButtonBack.color = color;
		m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		if (!enable)
		{
			m_SellButtonColor.Cancel(color);
		}
	}

	/// <summary>
	/// Clicks on children whose collider was disabled by the enable helpers are dropped before any
	/// action starts.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (!component.GetComponent<Collider>().enabled)
		{
			return;
		}
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		if (m_IsClick)
		{
			yield break;
		}
		switch (component.name)
		{
		// Opens the paid shop for the pet-box slot item; the shop's close callback shows this
		// window again and changes the main UI and gameplay flags.
		case "ExtensionButton":
			m_IsClick = true;
			PaidShopManager.Create(delegate
			{
				base.gameObject.SetActive(true);
				m_IsClick = false;
				UIManager.MainUIVisible = false;
				SceneManager.invalidGamePlay = true;
			}, PaidShopCategory.Shop, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdPetBoxFrame);
			base.gameObject.SetActive(false);
			m_IsClick = false;
			break;
		case "BackButton":
			m_IsClick = true;
			m_Result(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "PreviewButton":
			m_IsClick = true;
			SetRightWindowMode(PetManageWindow.WindowMode.Preview);
			m_IsClick = false;
			break;
		case "StatusButton":
			m_IsClick = true;
			SetRightWindowMode(PetManageWindow.WindowMode.Status);
			m_IsClick = false;
			break;
		case "StrollButton":
			// The same button takes the selected pet along or sends it back, depending on whether
			// it is the pet currently taken; the called task manages m_IsClick itself.
			if (m_TakePetData.HasValue && m_TakePetData.Value.pet_uid == m_SelectPetData.Value.pet_uid)
			{
				yield return PetLeaveTask();
			}
			else
			{
				yield return PetStrollTask();
			}
			break;
		case "CreateButton":
		{
			m_IsClick = true;
			if (m_SynEvoMode == SynEvoMode.Synthesis)
			{
				// Synthesis candidates exclude locked pets, pets with a non-zero taking_mode, the
				// selected pet itself and the pet currently taken. Example: five pets with one
				// locked and one selected leave at most three candidates.
				List<PetData> candidates = new List<PetData>();
				foreach (PetData petData in m_PetDatas)
				{
					if (!petData.lock_flg && petData.taking_mode == 0 && petData.pet_uid != m_SelectPetData.Value.pet_uid && (!m_TakePetData.HasValue || petData.pet_uid != m_TakePetData.Value.pet_uid))
					{
						candidates.Add(petData);
					}
				}
				PetSynthesisMenu synthesisMenu = null;
				// Cancelling returns to this window; any other result reports OK to the opener and
				// destroys both windows.
				synthesisMenu = PetSynthesisMenu.Create(delegate(GameConstants.WindowResult res)
				{
					if (res == GameConstants.WindowResult.Cancel)
					{
						UnityEngine.Object.Destroy(synthesisMenu.gameObject);
						base.gameObject.SetActive(true);
						m_IsClick = false;
					}
					else
					{
						m_Result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(synthesisMenu.gameObject);
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}, candidates, m_SelectPetData.Value);
			}
			else
			{
				PetEvolutionWindow.Create(delegate(GameConstants.WindowResult res)
				{
					if (res == GameConstants.WindowResult.OK)
					{
						m_Result(GameConstants.WindowResult.OK);
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else
					{
						base.gameObject.SetActive(true);
						m_IsClick = false;
					}
				}, m_SelectPetData.Value, m_SelectPetEle);
			}
			base.gameObject.SetActive(false);
			break;
		}
		case "FavoriteButton":
			yield return FavoriteTask();
			break;
		case "SellButton":
		{
			m_IsClick = true;
			// The sell confirmation always receives a list holding just the selected pet; its
			// close callback destroys the confirmation before either returning here or reporting
			// OK.
			List<PetData> list = new List<PetData>();
			list.Add(m_SelectPetData.Value);
			PetSellConfirmMenu sellMenu = null;
			sellMenu = PetSellConfirmMenu.Create(delegate(GameConstants.WindowResult res)
			{
				UnityEngine.Object.Destroy(sellMenu.gameObject);
				if (res == GameConstants.WindowResult.Cancel)
				{
					base.gameObject.SetActive(true);
					m_IsClick = false;
				}
				else
				{
					m_Result(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}, list);
			base.gameObject.SetActive(false);
			break;
		}
		}
	}

	/// <summary>
	/// Ignored while an overlay panel exists, so the back key closes only the topmost overlay and
	/// not this window.
	/// </summary>
	public override void OnBackKey()
	{
		if (!OverlayUiPanelControl.isExist)
		{
			m_Result(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetFocus()
	{
		// The list order sets focus navigation: bars, page controls, the left buttons, the
		// description panel, then the action buttons. The cancel key moves focus to the back
		// button instead of closing.
		List<GameObject> focusObjList = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.ContentWrap, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (PetBar petBar in m_PetBarList)
		{
			list.Add(petBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_ExtensionButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		list.Add(m_StatusButtonLabel.transform.parent.gameObject);
		list.AddRange(m_StateDescPanel.GetFocusObjList());
		list.Add(m_StrollButtonLabel.transform.parent.gameObject);
		list.Add(m_CreateButtonLabel.transform.parent.gameObject);
		list.Add(m_FavoriteButtonLabel.transform.parent.gameObject);
		list.Add(m_SellButtonLabel.transform.parent.gameObject);
		return list;
	}
}
