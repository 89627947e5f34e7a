/*
 * Manages a pause overlay toggled by the pad's pause button or a click. Visible shows or hides the
 * label, backdrop and collider, and unless ignore_enable_mainUI is set, it hides the main UI while
 * paused and shows it again on unpause. Awake clears the static instance and destroys its own
 * object.
 */
using System;
using UnityEngine;

/// <summary>
///  ポーズ画面のフィルター
/// </summary>
[Serializable]
public class PauseFilter : MonoBehaviour {

	private static PauseFilter inst;
	public static PauseFilter instance {
		get { return inst; }
	}

	private bool visible;
	public bool Visible {
		get {
			return visible;
		}
		set {
			visible = value;
			if (!this.ignore_enable_mainUI) {
				this.already_disabled = !value && !UIManager.MainUIVisible;
			}
			this.Active = value;
		}
	}

	private bool already_disabled;
	private bool Active {
		set {
			this.objLabel.SetActive (value);
			this.objBack.SetActive (value);
			this.box_col.enabled = value;
			if (!this.ignore_enable_mainUI) {
				if (!already_disabled || !value) {
					UIManager.MainUIVisible = !value;
				}
			}
			if (value) {
				already_disabled = false;
			}
		}
	}
	
	public static bool isPause { get { return (null == instance) ? false : instance.Visible; } }
	
	private GameObject objLabel;
	private GameObject objBack;
	private UILabel label;
	private BoxCollider box_col;
	
	private bool ignore_enable_mainUI = true;
	private Color txt_color = Color.white;
	private float labelScale = 50.0f;
	
	void Awake() {
		inst = null;
		Destroy(this.gameObject);
	}


	void Update() {
		// ポーズ
		if (PadInput.GetButtonDown(PadInput.Axes.PAUSE)) {
			Visible = !isPause;
		}

		if (null != this.label && this.label.enabled) {
			// Mathf.PingPong(Time.time, 2) swings from 0 to 2 and back over 4 seconds, pulsing
			// only the alpha while the RGB stays txt_color.
			float alpha = Mathf.PingPong(Time.time, 2f);
			this.label.color = new Color(this.txt_color.r, this.txt_color.g, this.txt_color.b, alpha);
		}

		if (b_req_hide) {
			b_req_hide = false;
			this.Visible = false;
		}
	}

	private bool b_req_hide = false;
	/// <summary>
	/// クリックで解除
	/// </summary>
	public void OnClick() {
		// Hiding is deferred to the next Update through b_req_hide rather than done inside the
		// click handler.
		b_req_hide = true;
	}
}
