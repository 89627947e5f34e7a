/*
 * Extends the OK dialog with an item name, a count and an icon. Create loads the prefab, fills the
 * title, message and button text, sets the background and selects the button; SetItem is then
 * called to show the item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public class OkDialogWithItem : OkDialog {
		[SerializeField] Text _itemNameText;
		private Text itemNameText { get { return _itemNameText; } }

		[SerializeField] Text _numText;
		private Text numText { get { return _numText; } }

		[SerializeField] AtlasImage _iconImage;
		private AtlasImage iconImage { get { return _iconImage; } }

		/// <summary>
		/// The name goes through the multi-line best-fit helper and num is put into the string
		/// table format. A null or empty sprite name hides the icon instead of setting a sprite.
		/// </summary>
		public void SetItem(string sptiteName, string name, int num){
			
			UIUtil.SetTextWithMultiLineBestFit(itemNameText, UIUtil.GetModifiedMessage(name));
			numText.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2666), num);

			if (string.IsNullOrEmpty(sptiteName)) {
				iconImage.gameObject.SetActive(false);
			} else {
				iconImage.gameObject.SetActive(true);
				AtlasResources.inst.SetItemSpriteAtlas(iconImage, sptiteName);
			}
		}


		/// <summary>
		/// Same as the full overload, using string table entry 0 as the button text.
		/// </summary>
		public static OkDialogWithItem Create(System.Action<bool> resultAction, string title, string message, DialogBase.BackgroundType bgType = DialogBase.BackgroundType.Transparent) {
			return Create(resultAction, title, message, StringTable.GetStringTable((StringTable.TableData)0), bgType);
		}

		public static OkDialogWithItem Create(System.Action<bool> resultAction, string title, string message, string buttonText, DialogBase.BackgroundType bgType = DialogBase.BackgroundType.Transparent) {
			var diag = UIUtil.CreatePanelUI<OkDialogWithItem>("UGUI/Dialog/OkDialogWithItem");
			diag.titleText.text = UIUtil.GetModifiedMessage(title);
			diag.messageText.text = UIUtil.GetModifiedMessage(message);
			diag.resultAction = resultAction;
			diag.buttonText.text = buttonText;
			diag.SetBackgroundType(bgType);

			// Selecting the button gives it initial focus in Unity UI.
			diag.button.Select();

			return diag;
		}
	}
}
