/*
 * NGUI panel for the rescue board. It exposes its labels, header row, page control and scroll
 * panel for the controller to fill. Clicks on children named CloseButton or UpdateButton, and the
 * back key, are turned into the OnCloseButtonClick and OnUpdateButtonClick events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RescueBoard.UI {
	/// <summary>
	/// 救助掲示板
	/// </summary>
	public class RescueBoardWindow : UiPanelControl {

		/// <summary>
		/// タイトル
		/// </summary>
		[SerializeField]
		private UILabel titleLabel;

		/// <summary>
		/// 更新ボタン
		/// </summary>
		[SerializeField]
		private UILabel updateButtonLabel;

		/// <summary>
		/// 閉じるボタン
		/// </summary>
		[SerializeField]
		private UILabel closeButtonLabel;

		/// <summary>
		/// タイトル情報
		/// </summary>
		[SerializeField]
		private RescueInfoBar titleRescueInfo;

		[SerializeField]
		private BarPageControl barPageCtrl;

		[SerializeField]
		private ScrollBarPanel_lambda scrollBarPanel;

		public UILabel TitleLabel {
			get {
				return this.titleLabel;
			}
		}

		public UILabel UpdateButtonLabel {
			get {
				return this.updateButtonLabel;
			}
		}

		public UILabel CloseButtonLabel {
			get {
				return this.closeButtonLabel;
			}
		}

		public RescueInfoBar TitleRescueInfo {
			get {
				return this.titleRescueInfo;
			}
		}

		public BarPageControl BarPageCtrl {
			get {
				return this.barPageCtrl;
			}
		}

		public ScrollBarPanel_lambda ScrollBarPanel {
			get {
				return this.scrollBarPanel;
			}
		}

		public event System.Action OnUpdateButtonClick;
		/// <summary>
		/// Both events are invoked without a null check, so a handler must be subscribed before any
		/// button or back key is used.
		/// </summary>
		public event System.Action OnCloseButtonClick;

		private UIFocusableComponent focusComponent = null;

		/// <summary>
		/// 作成処理
		/// </summary>
		/// <returns></returns>
		public static RescueBoardWindow Create() {
			var prefab = Resources.Load("ui/RescueBoard/RescueBoardWindow");
			var obj = (GameObject)GameObject.Instantiate(prefab);
			// Passing false keeps the prefab's local layout under the UI root instead of
			// preserving its world transform.
			obj.transform.SetParent(GameSystemBase.UIRoot.transform, false);
			return obj.GetComponent<RescueBoardWindow>();
		}

		//初回読み込み時に呼ばれます
		protected override void Awake() {
			base.Awake();
		}

		//子Componentがクリックされた時に呼ばれます
		public override void OnChildClick(GameObject component) {
			switch (component.name) {
				case "CloseButton": {
						this.OnCloseButtonClick();
						break;
					}
				case "UpdateButton": {
						this.OnUpdateButtonClick();
						break;
					}
			}
		}

		public override void OnBackKey() {
			this.OnCloseButtonClick();
		}

		/// <summary>
		/// Focus order is update button, each bar in the scroll panel, left arrow, page input,
		/// right arrow, then close button. The focus component is created once, and later calls
		/// only replace its parts, so repeated refreshes reuse it.
		/// </summary>
		public void SetFocusComponent() {
			var focusObjs = new List<GameObject>();
			focusObjs.Add(updateButtonLabel.transform.parent.gameObject); //UIボタン1
			focusObjs.AddRange(this.scrollBarPanel.BarList); //スクロールバー
			focusObjs.Add(this.barPageCtrl.LeftArrowObject);		//左矢印
			focusObjs.Add(this.barPageCtrl.PageInputObject); //ページインプット
			focusObjs.Add(this.barPageCtrl.RightArrowObject); //右矢印
			focusObjs.Add(this.closeButtonLabel.transform.parent.gameObject); //UIボタン1

			if (!this.focusComponent) {
				this.focusComponent = UIFocusableComponent.Create(focusObjs, UIFocusableComponent.OperationMode.LIST, gameObject);
			} else {
				this.focusComponent.SetParts(focusObjs);
			}

		}
	}
}
