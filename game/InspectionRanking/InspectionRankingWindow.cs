/*
 * Window listing the inspection ranking, with the player's own rank in a separate bar and a
 * help-book button. Awake wires the close, help and bar-click commands and sets the captions.
 * Start requests the ranking board and the player's own rank, and their callbacks fill the list
 * and the own bar. Clicking another player's bar, or opening the help book, hides this window
 * while the child is open and shows it again from the child's completion callback. Keyboard focus
 * covers the close button, the page controls and the ranking bars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InspectionRanking
{
	public class InspectionRankingWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;

		[SerializeField]
		private UILabel m_close_label;

		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private BarPageControl m_page_control;

		[SerializeField]
		private GameObject m_helpBookButton;

		[SerializeField]
		private BarListManager m_ranking_list;

		[SerializeField]
		private InspectionRankingBar m_my_ranking_bar;

		private UIFocusableComponent m_focus;

		private HelpBookElement m_helpBookElement;

		public static InspectionRankingWindow Create()
		{
			GameObject gameObject = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/InspectionRanking/InspectionRankingWindow", true);
			return gameObject.GetComponent<InspectionRankingWindow>();
		}

		protected override void Awake()
		{
			// A connect dialog is put up here and removed at the end of Start, after both ranking
			// requests have been issued.
			CommonUtilBase.CreateConnectDialog();
			base.Awake();
			this.SetHelpBookElement();
			this.m_helpBookButton.AddComponent<ActionCommandComponent>().action = new Action(this.OnClickHelpBook);
			// The close button gets a bare ActionCommandComponent here; SetCloseButtonCommand just
			// below fills in its action.
			this.m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_close_button.SetPanelControl(this);
			this.SetCloseButtonCommand(delegate
			{
				this.Close();
			});
			this.m_ranking_list.SetBarClickAction(new Action<BarBase>(this.ClickRankingBar));
			this.m_title_label.text = StringTable.GetStringTable(StringTable.TableData.NUM_UI_MAGICSTONE_LABEL);
			this.m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_CLOSE);
		}

		private void SetCloseButtonCommand(Action command)
		{
			this.m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		private void Close()
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}

		/// <summary>
		/// Back is routed through OnChildClick, so it only closes when the close button carries a
		/// ButtonCommandComponent and an enabled Collider.
		/// </summary>
		public override void OnBackKey()
		{
			this.OnChildClick(this.m_close_button.gameObject);
		}

		private void Start()
		{
			CommonApi.GetInspectionRankingStart(new Action<InspectionRankingBoardOrderResponsePacket.RankingData[]>(this.GetRankingDatas));
			CommonApi.GetMyInspectionRankingStart(new Action<int, string, int>(this.GetMyRankingDatas), PlayerController.inst.fieldPlayer.playerNo);
			this.SetFocus();
			CommonUtilBase.DeleteConnectDialog();
		}

		public void SetHelpBookElement()
		{
			ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.InspectionRanking);
			// The help button stays visible only when an enabled invite entry exists and its help
			// book id resolves to an element.
			if (contentInviteElement != null && contentInviteElement.Value.isEnable)
			{
				this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
			if (this.m_helpBookElement == null)
			{
				this.m_helpBookButton.SetActive(false);
			}
		}

		private void SetFocus()
		{
			List<GameObject> objectList = this.GetFocusObjList();
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(objectList.ToArray(), UIFocusableComponent.OperationMode.ONLY_CROSS_KEY, base.gameObject);
			// Cancel moves focus onto the close button instead of closing the window.
			this.m_focus.onCancelKeyAction = delegate
			{
				this.m_focus.SelectObject(this.m_close_button.gameObject, false);
			};
		}

		/// <summary>
		/// Does nothing until SetFocus has created the focus component.
		/// </summary>
		private void UpdateFocus()
		{
			if (this.m_focus != null)
			{
				List<GameObject> objectList = this.GetFocusObjList();
				this.m_focus.SetParts(objectList, false);
			}
		}

		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(this.m_close_button.gameObject);
			list.AddRange(this.m_page_control.GetFocusObjList().ToArray());
			list.AddRange(this.m_ranking_list.GetFocusObjects());
			return list;
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
			Collider buttonCollider = component.GetComponent<Collider>();
			if (button_command != null && buttonCollider != null && buttonCollider.enabled)
			{
				button_command.Execute();
			}
		}

		public void ClickRankingBar(BarBase bar)
		{
			InspectionRankingBar.InspectionBarMetaData inspectionBarMetaData = (InspectionRankingBar.InspectionBarMetaData)bar.MetaData;
			int id = inspectionBarMetaData.id;
			// Clicking the player's own bar does nothing.
			if (id != PlayerController.inst.fieldPlayer.playerNo)
			{
				FriendProfileExec.Create(delegate(FriendManager.Result result)
				{
					base.gameObject.SetActive(true);
				}, id);
				// The window is hidden after the profile is created, and the profile's result
				// callback shows it again.
				base.gameObject.SetActive(false);
			}
		}

		public void GetRankingDatas(InspectionRankingBoardOrderResponsePacket.RankingData[] ranking_datas)
		{
			// An empty array leaves the list's existing entries untouched.
			if (ranking_datas.Length > 0)
			{
				int rowCount = ranking_datas.Length;
				int rankedCount = 0;
				for (int i = 0; i < rowCount; i++)
				{
					// The list is cut at the first entry with rank 0. For ranks 1, 2, 0, 5 the
					// count becomes 2, so only the first two rows are shown.
					if (ranking_datas[i].rank == 0)
					{
						rowCount = rankedCount;
						break;
					}
					rankedCount++;
				}
				object[] metaDatas = new object[rowCount];
				for (int j = 0; j < rowCount; j++)
				{
					InspectionRankingBoardOrderResponsePacket.RankingData rankingData = ranking_datas[j];
					metaDatas[j] = new InspectionRankingBar.InspectionBarMetaData(ranking_datas[j].rank, ranking_datas[j].characterNo, ranking_datas[j].characterName, ranking_datas[j].inspection);
				}
				this.m_ranking_list.meta_datas = metaDatas;
				this.UpdateFocus();
			}
		}

		public void GetMyRankingDatas(int ranking, string name, int inspection)
		{
			// The own bar shows the field player's name; the callback's name argument is not used.
			string playerName = PlayerController.inst.fieldPlayer.playerName;
			InspectionRankingBar.InspectionBarMetaData metaData = new InspectionRankingBar.InspectionBarMetaData(ranking, playerName, inspection);
			this.m_my_ranking_bar.MetaData = metaData;
		}

		private void OnClickHelpBook()
		{
			// Covers the case where SetHelpBookElement found no help book.
			if (this.m_helpBookElement == null)
			{
				return;
			}
			base.gameObject.SetActive(false);
			global::HelpContentExec helpContentExec = global::HelpContentExec.Create(delegate(bool res)
			{
				base.gameObject.SetActive(true);
			}, this.m_helpBookElement);
		}
	}
}
