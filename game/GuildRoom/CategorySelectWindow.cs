/*
 * A window listing furniture categories. BarListManager shows one bar per BarMetaData, and picking
 * one runs BarCommand. BarCommand writes the bar's category into the registered
 * ISelectCategoryManager and then calls Callback. Callback invokes the window's own callback and
 * destroys the window. The cancel button and the back key lead to the same Callback without
 * writing a category. SetSelectCategoryManager uses the command built in Awake, so it must be
 * called after Awake.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// カテゴリー選択ウィンドウ
	/// </summary>
	public class CategorySelectWindow : UiPanelControl
	{
		[ SerializeField ]
		private UILabel m_title_label;
		[ SerializeField ]
		private UILabel m_cancel_button_label;

//--------------------------------
		[ SerializeField ]
		private BarListManager m_bar_list;
		[ SerializeField ]
		private BarPageControl m_bar_page_control;

		/// <summary>
		/// Created in Awake and shared with m_bar_list; it carries the category manager and the
		/// completion callback.
		/// </summary>
		private BarCommand m_bar_command;

		private UIFocusableComponent m_focus;

		private Action m_callback;

		/// <summary>
		/// Invoked on selection and on cancel alike, just before the window is destroyed.
		/// </summary>
		public Action callback
		{
			set
			{
				m_callback = value;
			}
		}
//--------------------------------
		public class BarCommand : IBarCommand
		{
			private ISelectCategoryManager m_select_category_manager;
			private Action m_callback;

			/// <summary>
			/// 家具カテゴリー選択MonoBehaviourを登録
			/// </summary>
			public ISelectCategoryManager select_category_manager
			{
				set
				{
					m_select_category_manager = value;
				}
			}

			/// <summary>
			/// 完了時のコールバック(キャンセル時も呼ぶ)
			/// </summary>
			public Action callback
			{
				set
				{
					m_callback = value;
				}
			}

			/// <summary>
			/// The bar's MetaData must be a CategoryBar.BarMetaData. The manager is optional, but
			/// the callback always runs last.
			/// </summary>
			public void Execute( BarBase bar )
			{
				CategoryBar.BarMetaData meta_data = ( CategoryBar.BarMetaData )bar.MetaData;

				if ( m_select_category_manager != null )
				{
					m_select_category_manager.furniture_category = meta_data.category;
				}

				if ( m_callback != null )
				{
					m_callback();
				}
			}
		}

		/// <summary>
		/// UiPanelControlの派生クラスはStateManagerで作成必須
		/// </summary>
		public static CategorySelectWindow Create()
        {
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildRoom/CategorySelectWindow", false ).GetComponent<CategorySelectWindow>();
		}

		/// <summary>
		/// Awake adds an ActionCommandComponent to the cancel button that runs Callback, sets the
		/// fixed texts, and wires the command into the bar list.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// 閉じるボタン
			m_cancel_button_label.transform.parent.gameObject.AddComponent< ActionCommandComponent >().action = Callback;

			// 文字コード表から文字列取得
			m_title_label.text		= StringTable.GetStringTable( ( StringTable.TableData )( 4890 ) );	//家具カテゴリ
			m_cancel_button_label.text	= StringTable.GetStringTable( ( StringTable.TableData )( 2 ) );		//戻る

			m_bar_command = new BarCommand();
			// Selecting a bar and cancelling both end in Callback, so the window closes either
			// way.
			m_bar_command.callback = Callback;
			m_bar_list.bar_command = m_bar_command;
		}

//--------------------------------
		/// <summary>
		/// ISelectCategoryManagerを継承しているMonoBehaviourを登録
		/// </summary>
		public void SetSelectCategoryManager( ISelectCategoryManager select_category_manager )
		{
			m_bar_command.select_category_manager = select_category_manager;
		}

		/// <summary>
		/// バーの中身表示をセットする
		/// </summary>
		public void SetCategories( CategoryBar.BarMetaData[] meta_datas )
		{
			m_bar_list.meta_datas = meta_datas;
		}

		void Start()
		{
			// Rebuilds the focus targets each time the bar list reports a change.
			m_bar_list.list_chagne_event = UpdateFocusObjects;

			//--------------------- フォーカスを変更するオブジェクトの作成 ---------------------------
			UpdateFocusObjects();
		}

		/// <summary>
		/// ウィンドウ子供が押されたら                                   
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick( GameObject component )
		{
            // Clicks do nothing unless the clicked object has a ButtonCommandComponent.
            ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
            if ( button_command != null )
            {
                button_command.Execute();
            }
        }

        /// <summary>
        /// バックキー押したら
        /// </summary>
        public override void OnBackKey()
		{
			// The back key reuses the cancel button's click path.
			OnChildClick( m_cancel_button_label.transform.parent.gameObject );
		}
// --------------"便利な物より果たすべき事を優先する"----------------------
		/// <summary>
		/// フォーカスを変更するオブジェクトの作成
		/// </summary>
		private void UpdateFocusObjects()
		{
			// Focus order is bars, then page controls, then cancel. The previous focus object is
			// destroyed before the new one is created, so only one exists.
			List<GameObject> work_list = new List<GameObject>( m_bar_list.GetFocusObjects() );
			work_list.AddRange( m_bar_page_control.GetFocusObjList().ToArray() );
			work_list.Add( m_cancel_button_label.transform.parent.gameObject );	// Cancelボタン
			if ( m_focus != null )
			{ 
				UnityEngine.Object.Destroy( m_focus.gameObject );
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus( work_list.ToArray(), UIFocusableComponent.OperationMode.CURSOR_KEY, this.gameObject );
		}

		private void Callback()
		{
			// The external callback runs before the destroy; Unity's Destroy takes effect at the
			// end of the frame.
			if ( m_callback != null )
			{
				m_callback();
			}

			Destroy( this.gameObject );
		}
	}
}
