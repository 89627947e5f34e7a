// Stand-in for the NGUI UI kit (engine add-on): the controls. A host tap reaches them as the
// engine's "OnClick" message; typed text reaches UIInput through the engine's text-input hook.
// Values are held and raised to the delegate and to the receiver object's named method.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = true;
	public bool optionCanBeNone;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Start()
	{
		if (!mStarted)
		{
			mStarted = true;
			mChecked = !startsChecked;
			Set(startsChecked);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mStarted = true;
			mChecked = !state;
		}
		if (mChecked == state) return;

		// Checking one box of a radio group clears the others under the same root.
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot && cb.mChecked) cb.Set(false);
		}
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

		current = this;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	[SerializeField] float rawValue = 1f;
	[SerializeField] int mSteps;

	// Number of steps the value snaps to (0 or 1: no snapping).
	public int numberOfSteps { get { return mSteps; } set { mSteps = value; Set(rawValue, true); } }

	public float sliderValue
	{
		get
		{
			float v = rawValue;
			if (mSteps > 1) v = Mathf.Round(v * (mSteps - 1)) / (mSteps - 1);
			return v;
		}
		set { Set(value, false); }
	}

	void Set(float input, bool force)
	{
		float before = sliderValue;
		rawValue = Mathf.Clamp01(input);
		float after = sliderValue;
		if (!force && before == after) return;
		if (foreground != null)
		{
			Vector3 s = foreground.localScale;
			foreground.localScale = new Vector3(after, s.y, s.z);
		}
		current = this;
		if (onValueChange != null) onValueChange(after);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;

	bool mInit;
	Color mColor;

	GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

	// Colour of the target widget while idle.
	public Color defaultColor
	{
		get
		{
			if (!mInit) { mInit = true; UIWidget w = target.GetComponent<UIWidget>(); mColor = w != null ? w.color : Color.white; }
			return mColor;
		}
		set { mInit = true; mColor = value; }
	}

	// Drops any hover or press tint and shows the given colour on the target.
	public void Cancel(Color color)
	{
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null) w.color = color;
	}

	protected void SetColor(Color color)
	{
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null) w.color = color;
	}
}

// A button: enabled follows its collider (a tap reaches only objects whose collider is on).
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			UpdateColor(value, false);
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		SetColor(shouldBeEnabled ? defaultColor : disabledColor);
	}
}

// A text field. Text the host types arrives through the engine's text-input hook (ReceiveText).
public class UIInput : MonoBehaviour, UnityEngine.EventSystems.ITextInputReceiver
{
	public delegate void OnSubmit(string inputString);

	public static UIInput current;

	public UILabel label;
	public int maxChars;
	public Color activeColor = Color.white;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	[SerializeField] string mDefaultText = "";
	string mText = "";
	bool mSelected;

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; if (mText.Length == 0 && label != null) label.text = mDefaultText; }
	}

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			if (label != null) label.text = (mText.Length == 0 && !mSelected) ? mDefaultText : mText;
		}
	}

	public bool selected { get { return mSelected; } set { OnSelect(value); } }

	void OnSelect(bool isSelected)
	{
		mSelected = isSelected;
		if (label != null)
		{
			if (isSelected) { label.text = mText; label.color = activeColor; }
			else if (mText.Length == 0) label.text = mDefaultText;
		}
	}

	void OnClick()
	{
		if (enabled) OnSelect(true);
	}

	// Text the host types while this field is selected: it replaces the text (cut to maxChars),
	// then the field reports the change and submits, as a finished edit does.
	public void ReceiveText(string input)
	{
		if (!enabled) return;
		text = input;
		gameObject.SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		Submit();
	}

	void Submit()
	{
		current = this;
		if (onSubmit != null) onSubmit(mText);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}
