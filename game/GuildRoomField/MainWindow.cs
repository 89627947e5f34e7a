/*
 * Top screen of the field: a scrolling list of plots, plus three right-hand panels (detail, empty,
 * harvest) that MainBarCommand switches between. Awake creates that command and gives it to the
 * list, so the setters that forward managers to it only work after Awake. SetFrameSituations turns
 * plots into row data and clicks the first row, and SetPossessionSeeds feeds the empty panel. Each
 * content change rebuilds keyboard focus across the list, the close button and all panels. The
 * help-book button is hidden unless an enabled help entry is found.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomField
{
	/// <summary>
	/// メインウィンドウ
	/// </summary>
	public class MainWindow : UiPanelControl {
		public  static readonly string kResourcePath = "ui/GuildRoomField/MainWindow";

		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_close_button_label;

		[SerializeField]
		BarListManager m_scroll_panel;

		[SerializeField]
		DetailWindow m_detail_window;
		[SerializeField]
		EmptyWindow m_empty_window;
		[SerializeField]
		HarvestWindow m_harvest_window;

		[SerializeField]
		GameObject m_helpBookButton;

		// フォーカス用
		UIFocusableComponent m_focus;
		// バーのコマンド
		MainBarCommand m_main_bar_command;

		// ヘルプブックエレメント
		HelpBookElement m_helpBookElement;

		/// <summary>
		/// タイトルテキストプロパティ
		/// </summary>
		/// <value>The title text.</value>
		public string title_text{ set{m_title_label.text = value;} }


		// 初期化準備
		protected override void Awake () 
		{
			base.Awake ();
			// The same command object is kept in m_main_bar_command, so the later setters can fill
			// in its managers.
			m_scroll_panel.bar_command = m_main_bar_command = new MainBarCommand(m_harvest_window, m_detail_window, m_empty_window);
		}

		// ウィンドウファクトリーセット
		public void SetWindowFactory(IWindowFactory factory) {
			// All three panels share one factory for their window switching.
			m_detail_window.SetWindowFactory (factory);
			m_empty_window.SetWindowFactory (factory);
			m_harvest_window.SetWindowFactory (factory);
		}
		// フレーム選択マネージャーセット
		public void SetFrameSelectManager(ISelectFrameManager select_frame_manager) {
			m_main_bar_command.select_frame_manager = select_frame_manager;
		}

		/// <summary>
		/// 収穫マネージャのセット
		/// </summary>
		/// <param name="harvest_manager">Harvest manager.</param>
		public void SetHarvestManager(IHarvestManager harvest_manager){
			m_main_bar_command.harvest_manager = harvest_manager;
		}

		// 種植えマネージャのセット
		public void SetPlantManager(IPlantManager plant_manager){
			m_empty_window.SetPlantManager(plant_manager);
		}

		/// <summary>
		/// テキストマネージャのセット
		/// </summary>
		/// <param name="text_manager">Text manager.</param>
		public void SetText(ITextManager text_manager){
			// The empty panel's guide message comes from the text manager's item_select_text.
			m_empty_window.message_text = text_manager.item_select_text;
		}

		/// <summary>
		/// ヘルプブック設定
		/// </summary>
		/// <param name="name">使う元</param>
		public void SetHelpBookElement(UiWindowNameEnum name){
			// The invite entry is a nullable struct. A missing or disabled entry leaves the help
			// element null.
			ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(name);
			if(element != null) {
				if(element.Value.isEnable) {
					m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
				}
			}
			// Without a usable help entry the button is hidden, and OnClickHelpBook also checks
			// for null.
			if (m_helpBookElement == null) {
				m_helpBookButton.SetActive(false);
			}
		}

		public void CloseRightWindow(){
			m_detail_window.gameObject.SetActive (false);
			m_empty_window.gameObject.SetActive (false);
			m_harvest_window.gameObject.SetActive (false);
		}

		void Start()
		{
			// The close button destroys the parent object, which holds the whole screen.
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;
			m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent> ().destroy_object = transform.parent.gameObject;
			m_close_button_label.text = StringTable.GetStringTable (StringTable.TableData.COMMON_CLOSE_WINDOW);
			// ヘルプブック
			m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
			// A help click goes through the action component to OnClickHelpBook.
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
			//さいごにフォーカス設定
			UpdateFocus();
		}

		/// <summary>
		/// フレーム状況のセット
		/// </summary>
		/// <param name="situations">Situations.</param>
		public void SetFrameSituations(FrameSituation[] situations)
		{
			// メタデータに変換
			MainBar.BarMetaData[] datas = new MainBar.BarMetaData[situations.Length];
			// The loop runs backwards but fills the same index, so row order follows the input.
			// For example, three plots give rows 0 to 2 in their original order.
			for (int i = datas.Length - 1; i >= 0; --i) {
				datas [i] = new MainBar.BarMetaData {
					situation = situations [i],
				};
			}
			m_scroll_panel.meta_datas = datas;
			// Clicking the first row runs MainBarCommand, so a right-hand panel appears right
			// away.
			m_scroll_panel.FirstBarClick ();
			//さいごにフォーカス設定
			UpdateFocus();
		}

		public void SetPossessionSeeds(PossessionSeedInfo[] seeds){
			m_empty_window.SetSeeds (seeds);
			//さいごにフォーカス設定
			UpdateFocus();
		}

		// 子供クリック処理
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent> ();
			if (command != null) {
				command.Execute ();
			}
		}

		/// <summary>
		/// バックキー処理
		/// </summary>
		public override void OnBackKey ()
		{
			// The back key acts like pressing close, through the command component found on that
			// button.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent> ().Execute ();
		}
		/// <summary>
		/// 本棚クリック
		/// </summary>
		private void OnClickHelpBook() {
			if (m_helpBookElement == null) {
				return;
			}
			//　非表示にして
			gameObject.SetActive(false);

			// The screen is hidden while help is open and reactivated when help closes; the
			// returned exec is not kept.
			HelpContentExec exec = HelpContentExec.Create((res)=>{
				//　表示する　
				gameObject.SetActive(true);
			},m_helpBookElement);
		}

		/// <summary>
		/// 項目に選択ボーダーをつける
		/// </summary>
		void UpdateFocus(){
			// The list order sets the left-right focus order: rows, close button, then the
			// harvest, detail and empty panels.
			List<GameObject> focus_components = new List<GameObject>(m_scroll_panel.GetFocusObjects());
			focus_components.Add (m_close_button_label.transform.parent.gameObject);
			focus_components.AddRange (m_harvest_window.GetFocusObjects ());
			focus_components.AddRange (m_detail_window.GetFocusObjects ());
			focus_components.AddRange (m_empty_window.GetFocusObjects ());
			// 存在したら削除
			if (m_focus != null) {
				// DestroyImmediate removes the old focus object at once, before the new one is
				// created.
				DestroyImmediate (m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus (focus_components.ToArray (), UIFocusableComponent.OperationMode.LR, gameObject);
		}

	}
}
