/*
 * One row in the preview list: it shows an icon and a set name, stores its index into the window's
 * set list, and reports clicks and long presses of its button back to the owner with itself as the
 * argument, so one handler can serve every row. ChangeColor switches the icon and the text
 * together between the shared selected and unselected colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ShopPreview
{
	public class ShopPreviewItemBar : MonoBehaviour
	{
		[SerializeField]
		private LongPressButton button;

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private Text itemNameText;

		// アバター切り替えナンバー
		private int avatarSetNumber;

		//--------------------------------------
		// プロパティ
		//--------------------------------------
		// アイコン画像
		public Image IconImage {
			get {
				return iconImage;
			}
			set {
				iconImage = value;
			}
		}

		// アイテムネーム
		public Text ItemNameText {
			get {
				return itemNameText;
			}
			set {
				itemNameText = value;
			}
		}

		// アバター切り替えナンバー
		public int AvatarSetNumber {
			// Set by the window to the row's index in its sorted set list; OnBarClick checks it
			// against that list's bounds before using it.
			get {
				return avatarSetNumber;
			}
			set {
				avatarSetNumber = value;
			}
		}

		// バークリック時の処理
		public Action<ShopPreviewItemBar> clickFunc { private get; set; }

		// バー長押し時の処理
		public Action<ShopPreviewItemBar> longPressFunc { private get; set; }

		//--------------------------------------
		// 設定
		//--------------------------------------
		// 初期化
		private void Awake()
		{
			// The lambdas read the delegates when the event fires, so the window can assign them
			// after Awake when it fills the row.
			button.onClick.AddListener(() => clickFunc.Invoke(this));
			button.onLongPressEnable.AddListener(() => longPressFunc.Invoke(this));
		}

		// 色を切り替え
		public void ChangeColor(bool isSelect)
		{
			// Icon and name always take the same color, so the whole row shows as either selected
			// or not.
			if (isSelect)
			{
				iconImage.color = UGUI.UIUtil.DefaultSelectColor;
				itemNameText.color = UGUI.UIUtil.DefaultSelectColor;
			}
			else
			{
				iconImage.color = UGUI.UIUtil.DefaultNonSelectColor;
				itemNameText.color = UGUI.UIUtil.DefaultNonSelectColor;
			}
		}
	}
}
