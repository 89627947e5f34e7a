/*
 * Drives the defense lobby panel. On Awake it builds ten reusable room bars, labels the buttons
 * from the string table and sets up controller focus. Outside code feeds it room lists through
 * SetRoomInfos and the ticket count through SetStamina, and listens to the public click events.
 * The password checkbox filters the full list into the displayed list, which is then paged ten at
 * a time onto the same bars; any checkbox change or new list resets to page 1. Button clicks and
 * the back key do no work themselves, they only raise events for the owner.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class DefenseTopWindow : UiPanelControl {
	public class ClickEvent : UnityEngine.Events.UnityEvent {}
	/// <summary>
	/// Carries the room info of the clicked bar, forwarded unchanged from each DefenseRoomBar's
	/// onClick.
	/// </summary>
	public class RoomClickEvent : UnityEngine.Events.UnityEvent<PvpRoomInfo> {}
	public class PassCheckBoxClickEvent : UnityEngine.Events.UnityEvent<bool> {}

	[SerializeField] UILabel _leftTitleLabel;
	private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

	[SerializeField] UILabel _rightTitleLabel;
	private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

	[SerializeField] UILabel _joinTicketLabel;
	private UILabel joinTicketLabel { get { return _joinTicketLabel; } }

	[SerializeField] UILabel _joinTicketTimeLabel;
	private UILabel joinTicketTimeLabel { get { return _joinTicketTimeLabel; } }

	[SerializeField] UILabel _joinTicketDescLabel;
	private UILabel joinTicketDescLabel { get { return _joinTicketDescLabel; } }

	[SerializeField] UILabel _ticketButtonLabel;
	private UILabel ticketButtonLabel { get { return _ticketButtonLabel; } }

	[SerializeField] UILabel _createButtonLabel;
	private UILabel createButtonLabel { get { return _createButtonLabel; } }

	[SerializeField] UILabel _rankingButtonLabel;
	private UILabel rankingButtonLabel { get { return _rankingButtonLabel; } }

	[SerializeField] UILabel _closeButtonLabel;
	private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

	[SerializeField] UILabel _updateButtonLabel;
	private UILabel updateButtonLabel { get { return _updateButtonLabel; } }

	[SerializeField] GameObject _helpBookButton;
	private GameObject helpBookButton { get { return _helpBookButton; } }

	[SerializeField] GameObject _ticketButton;
	private GameObject ticketButton { get { return _ticketButton; } }

	[SerializeField] GameObject _createButton;
	private GameObject createButton { get { return _createButton; } }

	[SerializeField] GameObject _rankingButton;
	private GameObject rankingButton { get { return _rankingButton; } }

	[SerializeField] GameObject _updateButton;
	private GameObject updateButton { get { return _updateButton; } }

	[SerializeField] GameObject _closeButton;
	private GameObject closeButton { get { return _closeButton; } }

	[SerializeField] BarPageControl _barPageControl;
	private BarPageControl barPageControl { get { return _barPageControl; } }

	[SerializeField] UIGrid _barRoot;
	private UIGrid barRoot { get { return _barRoot; } }

	[SerializeField] UIDraggablePanel _dragPanel;
	private UIDraggablePanel dragPanel { get { return _dragPanel; } }

	[SerializeField] UICheckbox _passRoomCheckBox;
	private UICheckbox passRoomCheckBox { get { return _passRoomCheckBox; } }

	DefenseTopWindow.ClickEvent _onClickCreate = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickCreate { get { return _onClickCreate; } }

	DefenseTopWindow.ClickEvent _onClickRanking = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickRanking { get { return _onClickRanking; } }

	DefenseTopWindow.ClickEvent _onClickClose = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickClose { get { return _onClickClose; } }

	DefenseTopWindow.ClickEvent _onClickUpdate = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickUpdate { get { return _onClickUpdate; } }

	DefenseTopWindow.ClickEvent _onClickHelpbook = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickHelpbook { get { return _onClickHelpbook; } }

	DefenseTopWindow.ClickEvent _onClickTicket = new DefenseTopWindow.ClickEvent();
	public DefenseTopWindow.ClickEvent onClickTicket { get { return _onClickTicket; } }

	DefenseTopWindow.RoomClickEvent _onClickRoom = new DefenseTopWindow.RoomClickEvent();
	public DefenseTopWindow.RoomClickEvent onClickRoom { get { return _onClickRoom; } }
	
	/// <summary>
	/// Fixed pool of MaxBarCount bars, created once in Awake and reused for every page; bars past
	/// the end of the data are hidden and their element cleared.
	/// </summary>
	private DefenseRoomBar[] roomBars {get; set;}
	/// <summary>
	/// The last list given to SetRoomInfos, unfiltered; null until SetRoomInfos is called.
	/// </summary>
	private PvpRoomInfo[] allRoomInfos { get; set; }
	/// <summary>
	/// The subset of allRoomInfos matching the checkbox state; null when no list has been set,
	/// which UpdateRoomInfoPage treats like an empty list.
	/// </summary>
	private PvpRoomInfo[] dispRoomInfos {get; set;}

	/// <summary>
	/// Both the size of the bar pool and the number of rooms per page, so the paging math and
	/// CalcMaxPage use the same value.
	/// </summary>
	private const int MaxBarCount = 10;

	protected override void Awake(){
		base.Awake();
		// Bars must exist before SetFocus runs, because the focus list includes every bar's
		// object.
		CreateBar();
		passRoomCheckBox.onStateChange += UpdateCheckBox;
		// The page control is given UpdateRoomInfoPage as its UpdateFunc; this window also calls
		// it directly after filtering.
		barPageControl.UpdateFunc = UpdateRoomInfoPage;

		leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5660);
		rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5661);
		joinTicketLabel.text = StringTable.GetStringTable((StringTable.TableData)5662);
		joinTicketDescLabel.text = StringTable.GetStringTable((StringTable.TableData)5664);
		ticketButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5665);
		createButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5689);
		rankingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5707);
		updateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5666);
		closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);

		SetFocus();
	}

	/// <summary>
	/// Compares against the serialized button objects by reference; a click from any other child
	/// matches no branch and has no effect.
	/// </summary>
	public override void OnChildClick(GameObject component){
		if(component == createButton) {
			onClickCreate.Invoke();
		} else if(component == rankingButton) {
			onClickRanking.Invoke();
		} else if(component == closeButton) {
			onClickClose.Invoke();
		} else if(component == updateButton) {
			onClickUpdate.Invoke();
		} else if(component == helpBookButton) {
			onClickHelpbook.Invoke();
		} else if(component == ticketButton) {
			onClickTicket.Invoke();
		}
	}
	/// <summary>
	/// The back key behaves exactly like the close button.
	/// </summary>
	public override void OnBackKey() {
		onClickClose.Invoke();
	}

	private void CreateBar() {
		var barPrefab = (GameObject)Resources.Load("ui/Defense/DefenseRoomBar");
		roomBars = new DefenseRoomBar[MaxBarCount];
		for(int i = 0;i < MaxBarCount;i++) {
			
			// Each bar is instantiated under the grid root and starts hidden until a page fills
			// it.
			roomBars[i] = CommonApiBase.CreatePreUI(barPrefab, barRoot.transform).GetComponent<DefenseRoomBar>();
			roomBars[i].gameObject.SetActive(false);

			// The bar's click payload is passed straight on to onClickRoom, so listeners of this
			// window receive the room without knowing which bar was clicked.
			roomBars[i].onClick.AddListener(onClickRoom.Invoke);
		}
	}

	/// <summary>
	/// remainCount is inserted into the string table format text.
	/// </summary>
	public void SetStamina(int remainCount) {
		joinTicketTimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5663), remainCount);
	}

	/// <summary>
	/// Replaces the full list and reapplies the current checkbox filter, which also jumps back to
	/// page 1; null is accepted and shows the empty state.
	/// </summary>
	public void SetRoomInfos(PvpRoomInfo[] infos) {
		allRoomInfos = infos;
		UpdateCheckBox(passRoomCheckBox.isChecked);
	}

	/// <summary>
	/// pageIdx is 1-based, and page p shows rooms (p-1)*10 through (p-1)*10+9. For example, 23
	/// rooms on page 3 give a start index of 20: bars 0 to 2 show rooms 20 to 22 and bars 3 to 9
	/// are hidden.
	/// </summary>
	private void UpdateRoomInfoPage(int pageIdx) {
		if(dispRoomInfos == null || dispRoomInfos.Length == 0){
			// With nothing to show, only the first bar stays visible after SetNonLabel is called
			// on it, and the rest are cleared and hidden.
			roomBars[0].gameObject.SetActive(true);
			roomBars[0].SetNonLabel();

			for(int i = 1;i < MaxBarCount;i++) {
				roomBars[i].element = null;
				roomBars[i].gameObject.SetActive(false);
			}
		} else {
			int dispQuestNum = (pageIdx-1) * MaxBarCount;
			for(int i = 0;i < MaxBarCount;i++) {
				int questIdx = dispQuestNum + i;
				if(questIdx >= dispRoomInfos.Length) {
					roomBars[i].element = null;
					roomBars[i].gameObject.SetActive(false);
					continue;
				}

				roomBars[i].element = dispRoomInfos[questIdx];
				roomBars[i].gameObject.SetActive(true);
			}
		}

		// After the visibility changes, the grid lays out the bars again and the drag panel goes
		// back to its start position.
		barRoot.Reposition();
		dragPanel.SetDragAmount(0,0,false);
	}

	/// <summary>
	/// When checked, only rooms with has_password true are shown; when unchecked, only rooms
	/// without a password are shown, so the two sets never mix. This is called from the checkbox
	/// and from SetRoomInfos.
	/// </summary>
	void UpdateCheckBox(bool isChecked){
		if(allRoomInfos == null){
			dispRoomInfos = null;
		}else{
			dispRoomInfos = Array.FindAll<PvpRoomInfo>(allRoomInfos,info => info.has_password == isChecked);
		}
		// The page is reset to 1 before the page count is recomputed, and the count passed is 0
		// when there is no list.
		barPageControl.NowPage = 1;
		barPageControl.CalcMaxPage(dispRoomInfos == null ? 0 : dispRoomInfos.Length, MaxBarCount);
		UpdateRoomInfoPage(barPageControl.NowPage);
	}

	public void SetHelpButtonActive(bool isActive) {
		helpBookButton.SetActive(isActive);
	}

	//フォーカス関連処理
	private void SetFocus() {
		// Focus is built from GetFocusObjList, and the close button gets the initial selection.
		var focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Absolute, gameObject);
		focus.SelectObject(closeButton, false);
	}

	/// <summary>
	/// Order: the top buttons, the checkbox, the update button, all ten room bars (hidden ones
	/// too), then the page control's own focus objects.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		var ret = new List<GameObject>();

		ret.Add(helpBookButton);
		ret.Add(ticketButton);
		ret.Add(createButton);
		ret.Add(rankingButton);
		ret.Add(closeButton);
		ret.Add(passRoomCheckBox.gameObject);
		ret.Add(updateButton);
		ret.AddRange(Array.ConvertAll<DefenseRoomBar,GameObject>(roomBars,bar => bar.gameObject));
		ret.AddRange(barPageControl.GetFocusObjList().ToArray());

		return ret;
	}
}
