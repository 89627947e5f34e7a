/*
 * A dialog announcing a finished furniture item. SetFurniture fills the name, icon and status
 * preview from a furniture id. Start sets the fixed texts, builds the focus list and plays a
 * "SUCCESS" effect. Awake gives the OK button a ChangeWindowComponent that targets the main menu
 * state, so SetWindowFactory only works after Awake. The back key runs the OK button's command.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using UnityEngine;
using UGUI;

namespace GuildRoom
{
	/// <summary>
	/// 制作完了ウィンドウ
	/// </summary>
	public class CreateCompliteWindow : UiPanelControl
	{
		/// <summary>
		/// Path of the prefab this window is created from.
		/// </summary>
		public static readonly string	kResourcePath			= "ui/GuildRoom/CreateCompliteWindow";										// リソースパス

		[ SerializeField ]
		private UILabel m_title_label;
		[ SerializeField ]
		private UILabel m_message_label1;
		[ SerializeField ]
		private UILabel m_item_name_label;
		[ SerializeField ]
		private UISprite m_icon_sprite;
		[ SerializeField ]
		private UILabel m_message_label2;
		[ SerializeField ]
		private UILabel m_ok_button_label;
		[ SerializeField ]
		private StatusPreviewUI m_status_preview;

		private UIFocusableComponent m_focus;

		/// <summary>
		/// ウィンドウの開き処理完了時に呼ばれます。
		/// </summary>
		protected override void Awake()
		{
			// The OK button gets its ChangeWindowComponent right after base setup, which
			// SetWindowFactory and OnBackKey both depend on.
			base.Awake();

			// ウィンドウ切り替えコンポーネント
			m_ok_button_label.transform.parent.gameObject.AddComponent< ChangeWindowComponent >().Set( this.gameObject, ( int )StateManager.StateName.MAIN_MENU );
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
			m_ok_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

		public void SetFurniture( int id )
		{
            // When the id is not found, the labels and icon stay unchanged, but the status preview
            // is still built from the id.
            FurnitureElement furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find( id );
			
			if ( furniture != null )
			{
				m_message_label1.text	= string.Format( StringTable.GetStringTable( ( StringTable.TableData )( 4716 ) ), furniture.name );	// 家具を制作しました。
				m_item_name_label.text	= furniture.name;

				AtlasResources.inst.SetItemSpriteAtlas( m_icon_sprite, furniture.icon_name );
			}

			FurnitureStatusPreveiwInfo status = new FurnitureStatusPreveiwInfo( id );
			m_status_preview.SetInfo( status );
		}

		// Use this for initialization
		void Start ()
		{
			// Links the OK button to this panel.
			m_ok_button_label.transform.parent.gameObject.AddComponent< UiComponentControl >().panelControll = this;

			m_title_label.text		= StringTable.GetStringTable( ( StringTable.TableData )( 4819 ) );	//制作完了
			m_message_label2.text	= StringTable.GetStringTable( ( StringTable.TableData )( 4717 ) );	// ガーランドから送られたアイテムを受け取ろう！
			m_ok_button_label.text	= StringTable.GetStringTable( ( StringTable.TableData )( 10 ) );	// OK
			
			// フォーカスオブジェクト更新
			UpdateFocusObjects();

			// エフェクト処理。初回だけのため固定で
			UIEffect		effect	= UIEffect.Create();

			// Parenting the effect ties its lifetime to the window; autoDestroy false keeps the
			// effect object after it finishes playing.
			effect.transform.parent = this.transform;
			effect.AddEffect
			(
				//処理が終了したらエフェクトを削除するかどうか
				( EffectController result ) => 
				{
					result.autoDestroy = false;	//Falseで削除を行わない
				},
				"SUCCESS",		// エフェクト名
				0.0f,			// 待機時間
				0.0f			// 再設定時間
			);
		}

		/// <summary>
		/// ウィンドウ子供が押されたら
		/// </summary>
		public override void OnChildClick( GameObject component )
		{
			var cmd = component.GetComponent<ButtonCommandComponent>();
			
			if(cmd != null)
			{
				cmd.Execute();
			}
		}

		/// <summary>
		/// バックキー押したら
		/// </summary>
		public override void OnBackKey()
		{
			// The back key runs the same command as pressing OK.
			m_ok_button_label.transform.parent.gameObject.GetComponent< ButtonCommandComponent >().Execute();
		}
		#region "便利な物より果たすべき事を優先する"
		/// <summary>
		/// フォーカスを変更するオブジェクトの作成
		/// </summary>
		private void UpdateFocusObjects()
		{
			// The OK button comes first, then the preview's focus objects. The old focus object is
			// destroyed immediately, before its replacement is created.
			List< GameObject > work_list	= new List<GameObject>();

			work_list.Add( m_ok_button_label.transform.parent.gameObject );									// OKボタン
			work_list.AddRange( m_status_preview.GetFocusObjects() );

			if ( m_focus != null )
			{ 
				DestroyImmediate( m_focus.gameObject );
			}
			m_focus			= UIFocusableComponent.CreateAndSetFocus( work_list.ToArray(), UIFocusableComponent.OperationMode.CURSOR_KEY, this.gameObject );
		}
		#endregion
	}
}
