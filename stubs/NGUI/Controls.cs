// Stand-in for the NGUI UI kit (engine add-on): the controls. A host tap reaches them as the
// engine's "OnClick" message; typed text reaches UIInput through the engine's text-input hook.
// Values are held and raised to the delegate and to the receiver object's named method.
using UnityEngine;
using UnityEngine.EventSystems;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	// Setting it to a new value shows the check mark and raises the change.
	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { Set(value); }
	}

	// Shows the starting state without raising it.
	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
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
			mChecked = startsChecked;
		}
		if (mChecked == state) return;
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	[SerializeField] float rawValue = 1f;
	[SerializeField] int mSteps;

	// Number of steps the value snaps to (0 or 1: no snapping).
	public int numberOfSteps { get { return mSteps; } set { mSteps = value; } }

	// 0..1, snapped to the steps; a new value stretches the foreground and is raised.
	public float sliderValue
	{
		get
		{
			float v = rawValue;
			if (mSteps > 1) v = Mathf.Round(v * (mSteps - 1)) / (mSteps - 1);
			return v;
		}
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before == after) return;
			if (foreground != null)
			{
				Vector3 s = foreground.localScale;
				foreground.localScale = new Vector3(after, s.y, s.z);
			}
			if (onValueChange != null) onValueChange(after);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A finger dragged across it (the host's drag, as the UI kit's OnDrag message) moves the value by the distance
	// over the slider's length, as on the thumb; a blank layout's slider is Length pixels long.
	const float Length = 200f;

	void OnDrag(Vector2 delta)
	{
		if (enabled) sliderValue = rawValue + delta.x / Length;
	}
}

// Tints the widget on its object; the game uses it to drop a pressed tint.
public class UIButtonColor : MonoBehaviour
{
	bool mInit;
	Color mColor;

	// Colour of the widget while idle.
	public Color defaultColor
	{
		get
		{
			if (!mInit)
			{
				mInit = true;
				UIWidget w = NGUITools.Existing<UIWidget>(gameObject);
				mColor = w != null ? w.color : Color.white;
			}
			return mColor;
		}
		set { mInit = true; mColor = value; }
	}

	// Drops any press tint and shows the given colour.
	public void Cancel(Color color)
	{
		SetColor(color);
	}

	protected void SetColor(Color color)
	{
		UIWidget w = NGUITools.Existing<UIWidget>(gameObject);
		if (w != null) w.color = color;
	}
}

// A button: it is enabled while its collider is on (a tap reaches only objects whose collider is on).
public class UIButton : UIButtonColor
{
	static readonly Color DisabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = NGUITools.Existing<Collider>(gameObject);
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = NGUITools.Existing<Collider>(gameObject);
			if (col != null) col.enabled = value;
			UpdateColor(value, false);
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		SetColor(shouldBeEnabled ? defaultColor : DisabledColor);
	}
}

// A text field. A tap selects it; text the host then types (the engine's text-input hook) replaces
// the text, cut to maxChars, and is submitted: onSubmit, and "OnSubmit" to the field's object and
// its parents (the window that holds the field).
public class UIInput : MonoBehaviour, ITextInputReceiver
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public int maxChars;
	public Color activeColor = Color.white;
	public OnSubmit onSubmit;

	[SerializeField] string mDefaultText = "";
	string mText = "";
	bool mSelected;

	// Shown in the label while the field is empty and not selected.
	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; Show(); }
	}

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			Show();
		}
	}

	public bool selected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			if (value && label != null) label.color = activeColor;
			Show();
		}
	}

	void Show()
	{
		if (label != null) label.text = (mText.Length == 0 && !mSelected) ? mDefaultText : mText;
	}

	void OnClick()
	{
		if (enabled) selected = true;
	}

	public void ReceiveText(string input)
	{
		if (!enabled) return;
		text = input;
		gameObject.SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		if (onSubmit != null) onSubmit(mText);
		gameObject.SendMessageUpwards("OnSubmit", mText, SendMessageOptions.DontRequireReceiver);
	}
}
