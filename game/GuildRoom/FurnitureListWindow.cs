/*
 * Lists furniture, one FurnitureBar each, under a left title, with a category pull-down and a back
 * button. Awake gives the back button a ChangeWindowComponent that goes back to the housing
 * window; SetWindowFactory hands it the factory, so it must run after Awake. Picking a bar shows
 * that furniture's status preview when the window has a preview panel, and hands the furniture to
 * furniture_select_action when one is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureListWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_left_title_label;
		[SerializeField]
		private UILabel m_back_button_label;
		[SerializeField]
		protected PullDownListButton pull_down;
		[SerializeField]
		protected BarListManager m_bar_list;
		[SerializeField]
		protected StatusPreviewUI m_status_preview;

		private UIFocusableComponent m_focus;

		/// <summary>What a list that picks furniture does with the picked one (the editing places it).</summary>
		public Action<Furniture> furniture_select_action;

		protected GameObject back_button
		{
			get { return m_back_button_label.transform.parent.gameObject; }
		}

		public string left_title_label_text
		{
			set { m_left_title_label.text = value; }
		}

		public string back_button_label_text
		{
			set { m_back_button_label.text = value; }
		}

		protected override void Awake()
		{
			base.Awake();
			back_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowType.kHousing );
			m_bar_list.list_chagne_event = UpdateFocusObjects;
			m_bar_list.SetBarClickAction( bar => OnFurnitureClick( ( FurnitureBar.BarMetaData )bar.MetaData ) );
		}

		protected virtual void Start()
		{
			UpdateFocusObjects();
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
			ChangeWindowComponent command = back_button.GetComponent<ChangeWindowComponent>();
			if( command != null )
			{
				command.window_factory = factory;
			}
		}

		public void SetFurnitures( FurnitureBar.BarMetaData[] furnitures )
		{
			m_bar_list.meta_datas = furnitures;
		}

		protected virtual UGUI.StatusPreviewInfo CreateStatusPreviewInfo( Furniture furniture )
		{
			return new UGUI.FurnitureStatusPreveiwInfo( furniture.id );
		}

		private void OnFurnitureClick( FurnitureBar.BarMetaData meta_data )
		{
			if( m_status_preview != null && meta_data != null && meta_data.furniture != null )
			{
				m_status_preview.SetInfo( CreateStatusPreviewInfo( meta_data.furniture ) );
			}
			if( furniture_select_action != null && meta_data != null && meta_data.furniture != null )
			{
				furniture_select_action( meta_data.furniture );
			}
		}

		private void UpdateFocusObjects()
		{
			List<GameObject> objects = new List<GameObject>( m_bar_list.GetFocusObjects() );
			objects.Add( back_button );
			if( m_focus != null ){ Destroy( m_focus.gameObject ); }
			m_focus = UIFocusableComponent.CreateAndSetFocus( objects.ToArray(), UIFocusableComponent.OperationMode.CURSOR_KEY, this.gameObject );
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			OnChildClick( back_button );
		}
	}
}
