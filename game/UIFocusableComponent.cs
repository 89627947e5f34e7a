/*
 * Keyboard and pad focus over a window's objects. CreateAndSetFocus makes it on a new child of
 * the window with the objects in focus order and gives it the focus (UIFocusManager); only the
 * component that holds the focus reads input. The arrow keys move the cursor through the list
 * (up/left back, down/right on, wrapping round; the vertical modes use up/down only, the
 * horizontal modes left/right only), or along an explicit link added with AddItemLinkElem.
 * Return (pad button 0) submits: onSubmitKeyAction, else a click on the selected object.
 * Backspace (pad button 1) cancels: onCancelKeyAction, else the cursor goes to the cancel button
 * and a second cancel clicks it. The selected object gets NGUI's OnHover(true), the one left
 * OnHover(false). Objects that are inactive, or whose collider is off (unless
 * enableDisabledColMove), are skipped. A window may replace the key reading by CheckExInputAction
 * (which may call CheckEXInput itself).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance keeps its own part list, mode, selection, cancel button and links; several can
/// exist at once, and UIFocusManager's stack decides which one Update lets act.
/// </summary>
public class UIFocusableComponent : MonoBehaviour
{
	/// <summary>カーソルの動かし方</summary>
	public enum OperationMode
	{
		/// <summary>
		/// A mode matters only through the three arrays below: a value in none of them, such as
		/// ALL, moves on all four keys and wraps at both ends of the list.
		/// </summary>
		ALL,
		ALWAYS,
		ANALOGSTICK_VERTICAL,
		AROUND,
		ARROW_VERTICALE,
		Absolute,
		ArrowKeyMode,
		BOTH,
		BUTTON_MANUAL,
		BtoUtoLtoR,
		CONTINUOUS_PRESS,
		CROSS_KEYS,
		CURSOLE,
		CURSOR,
		CURSOR_KEY,
		CYCLIC,
		ContentWrap,
		CursorMove,
		DEFAULT,
		DIRECTED_STEPS,
		DIRECT_SELECT,
		Default,
		DontFocusOperation,
		ENABLE_BUTTON,
		ETC_FUNC,
		FIRST_OBJECT_ACTIVE,
		FIXED,
		FOCUSING,
		FOCUS_AND_SELECT,
		FOCUS_CHANGE,
		FORMAL,
		FREE,
		Focus,
		Free,
		GRID_VERTICAL,
		HORIZON,
		HORIZONAL,
		HORIZONTAL,
		HORIZONTAL_LIST,
		HORIZONTAL_TOP,
		Horizontal,
		IMMEDIATE,
		INSIDE,
		InfiniteAnimation,
		KEYBOARD_ONLY,
		KEY_AND_TOUCH,
		KEY_ONLY,
		KEY_PAD_INPUT,
		LEFT_RIGHT,
		LIST,
		LR,
		LeftRight,
		Linkage,
		ListFocusOperation,
		MANUAL,
		MODE_UPRIGHTARROW,
		MOUSE_ON_OFF,
		NORMAL,
		NoLoop,
		Normal,
		ONE_DIMENTIONAL_VERTICAL,
		ONLY_CROSS_KEY,
		ONLY_UP_DOWN,
		PAREN_CLOSE,
		PanelBanish,
		PrimaryAxis,
		RECURSIVE,
		RELATION_2D_BASE,
		ROTATION,
		Row,
		SCROLL_AREA,
		SELECT,
		SIMPLE_LIST,
		SORTED_ORDER,
		SPREAD_LIST,
		STOP,
		TAB,
		TAP,
		TOP_DOWN_SELECT_KEY,
		UI,
		UNDER_LEVEL,
		UPDOWN,
		UP_AND_DOWN,
		UP_DOWN,
		UP_DOWN_LEFT_RIGHT,
		UP_DOWN_LINK,
		UpAndDown,
		UpDown,
		UpDownLeftRight,
		UpDpwn,
		V,
		VERTICAL,
		VERTICALITY,
		VERTICAL_2AXIS,
		VERTICAL_3D,
		VERTICAL_ONLY,
		Vertical,
		WITH_TOUCH,
		WRAP_X,
		Window,
		X,
		kCoordinate,
	}

	public enum PadInputDir
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}

	// 上下だけで動かすモード
	static readonly OperationMode[] kVerticalModes = {
		OperationMode.ANALOGSTICK_VERTICAL, OperationMode.ARROW_VERTICALE, OperationMode.GRID_VERTICAL, OperationMode.ONE_DIMENTIONAL_VERTICAL,
		OperationMode.ONLY_UP_DOWN, OperationMode.UPDOWN, OperationMode.UP_AND_DOWN, OperationMode.UP_DOWN, OperationMode.UP_DOWN_LINK,
		OperationMode.UpAndDown, OperationMode.UpDown, OperationMode.UpDpwn, OperationMode.V, OperationMode.VERTICAL, OperationMode.VERTICALITY,
		OperationMode.VERTICAL_2AXIS, OperationMode.VERTICAL_3D, OperationMode.VERTICAL_ONLY, OperationMode.Vertical, OperationMode.TOP_DOWN_SELECT_KEY,
	};
	// 左右だけで動かすモード
	static readonly OperationMode[] kHorizontalModes = {
		OperationMode.HORIZON, OperationMode.HORIZONAL, OperationMode.HORIZONTAL, OperationMode.HORIZONTAL_LIST, OperationMode.HORIZONTAL_TOP,
		OperationMode.Horizontal, OperationMode.LEFT_RIGHT, OperationMode.LR, OperationMode.LeftRight, OperationMode.Row, OperationMode.X, OperationMode.WRAP_X,
	};
	// 端で止まるモード
	static readonly OperationMode[] kNoWrapModes = { OperationMode.STOP, OperationMode.NoLoop };

	/// <summary>
	/// Cursor order is the list order given to Create or SetParts; Step finds the current place
	/// with IndexOf, so an object listed twice is always found at its first place.
	/// </summary>
	List<GameObject> m_parts = new List<GameObject>();
	OperationMode m_mode;
	/// <summary>
	/// Null when nothing is selectable; it may also hold an object outside m_parts, since
	/// SelectObject and links do not check membership.
	/// </summary>
	GameObject m_selected;
	GameObject m_cancel_button;
	/// <summary>
	/// One entry per source object: AddItemLinkElem for an object already here replaces all four
	/// directions, while UpdateItemLinkElem changes one and keeps the rest.
	/// </summary>
	readonly Dictionary<GameObject, UIFocusableItemLinkElem> m_links = new Dictionary<GameObject, UIFocusableItemLinkElem>();

	/// <summary>決定キーの処理（未設定なら選択中のオブジェクトをクリック）</summary>
	public Action<GameObject> onSubmitKeyAction;
	/// <summary>キャンセルキーの処理</summary>
	public Action onCancelKeyAction;
	/// <summary>カーソルが動いた時（移動先）</summary>
	public Action<GameObject> OnCursorMoveAction;
	/// <summary>フォーカス中に毎フレーム既定の入力処理（CheckEXInput）の代わりに呼ばれる</summary>
	public Action CheckExInputAction;
	/// <summary>true を返すオブジェクトからは既定の移動をしない（リンクのみ）</summary>
	public Func<GameObject, bool> defaultMoveIgnoreCond;
	/// <summary>左右キーの既定の移動をしない</summary>
	public bool disableDefaultLRMove;
	/// <summary>既定の移動をしない（リンクのみ）</summary>
	public bool disableDefaultMove;
	/// <summary>コライダーが無効なオブジェクトにも移動する</summary>
	public bool enableDisabledColMove;
	/// <summary>スクロールバーを探す階層数</summary>
	public int SetScrollBarSeachNum;

	/// <summary>このフレームに方向入力でカーソルが動いたか</summary>
	public bool CurAxis { get; private set; }

	public GameObject selectedObject
	{
		get { return m_selected; }
		// Goes straight to SelectObject, so unlike SelectObjectWithCheck it also selects an
		// inactive or collider-disabled object.
		set { SelectObject(value, false); }
	}

	/// <summary>フォーカスを作成してフォーカスを与える</summary>
	public static UIFocusableComponent CreateAndSetFocus(GameObject[] objects, OperationMode mode, GameObject parent)
	{
		UIFocusableComponent component = Create(objects, mode, parent);
		// Puts the new component on top of the focus stack, so it reads input from its next
		// Update; when it is destroyed, OnDestroy hands the focus back to the one below.
		UIFocusManager.RequestFocus(component);
		return component;
	}

	public static UIFocusableComponent CreateAndSetFocus(GameObject[] objects, int mode, GameObject parent)
	{
		// The cast has no range check; a number outside the enum is in none of the mode arrays and
		// so behaves like ALL.
		return CreateAndSetFocus(objects, (OperationMode)mode, parent);
	}

	/// <summary>フォーカスを作成する（フォーカスは与えない）</summary>
	public static UIFocusableComponent Create(List<GameObject> objects, OperationMode mode, GameObject parent)
	{
		return Create(objects.ToArray(), mode, parent);
	}

	public static UIFocusableComponent Create(GameObject[] objects, OperationMode mode, GameObject parent)
	{
		GameObject focusObject = new GameObject("UIFocusableComponent");
		if (parent != null)
		{
			// As a child of the window, it is destroyed along with the window, and OnDestroy then
			// releases the focus.
			focusObject.transform.parent = parent.transform;
		}
		UIFocusableComponent component = focusObject.AddComponent<UIFocusableComponent>();
		component.m_mode = mode;
		component.SetParts(new List<GameObject>(objects), true);
		return component;
	}

	/// <summary>フォーカス対象を入れ替える（reset なら先頭を選択、でなければ選択を残せる時は残す）</summary>
	public void SetParts(List<GameObject> parts, bool reset = true)
	{
		m_parts = new List<GameObject>(parts);
		// The current selection survives only when reset is false and it is still listed and still
		// selectable; otherwise the first selectable part takes over.
		if (reset || m_selected == null || !m_parts.Contains(m_selected) || !IsSelectable(m_selected))
		{
			SelectReset();
		}
	}

	/// <summary>先頭の選択できるオブジェクトを選択する</summary>
	public void SelectReset()
	{
		GameObject first = m_parts.Find(IsSelectable);
		SelectObject(first, false);
	}

	/// <summary>選択する</summary>
	public void SelectObject(GameObject obj, bool scroll = false)
	{
		if (m_selected == obj)
		{
			return;
		}
		if (m_selected != null)
		{
			m_selected.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
		}
		m_selected = obj;
		if (m_selected != null)
		{
			m_selected.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>選択できる時だけ選択する（できなければ先頭）</summary>
	public void SelectObjectWithCheck(GameObject obj)
	{
		if (obj != null && IsSelectable(obj))
		{
			SelectObject(obj, false);
		}
		else
		{
			SelectReset();
		}
	}

	public void AddItemLinkElem(UIFocusableItemLinkElem elem)
	{
		if (elem != null && elem.obj != null)
		{
			m_links[elem.obj] = elem;
		}
	}

	public void ResetItemLinkElem()
	{
		m_links.Clear();
	}

	/// <summary>obj から dir へのリンク先を変える</summary>
	public void UpdateItemLinkElem(GameObject obj, PadInputDir dir, GameObject target)
	{
		if (obj == null)
		{
			return;
		}
		UIFocusableItemLinkElem elem;
		if (!m_links.TryGetValue(obj, out elem))
		{
			// A fresh element has every direction null, so directions not set here still fall back
			// to the default move.
			elem = new UIFocusableItemLinkElem(obj, null, null, null, null);
			m_links[obj] = elem;
		}
		elem.Set(dir, target);
	}

	/// <summary>objs の各要素から dir の方向へ targets の先頭へカーソルを渡す（targets が空なら何もしない）</summary>
	public void UpdateItemLinkElem(List<GameObject> objs, PadInputDir dir, List<GameObject> targets)
	{
		// An empty target list leaves all existing links unchanged.
		if (targets.Count == 0)
		{
			return;
		}
		foreach (GameObject obj in objs)
		{
			// Every source links to the first target only; the rest of targets is not used.
			UpdateItemLinkElem(obj, dir, targets[0]);
		}
	}

	/// <summary>キャンセルキーでカーソルを移すボタン（そこで再度キャンセルでクリック）</summary>
	public void SetCancelButtonChange(GameObject button)
	{
		m_cancel_button = button;
	}

	void OnDestroy()
	{
		UIFocusManager.RemoveFocus(this);
	}

	void Update()
	{
		// Cleared every frame, so it is true only in the frame whose Move changed the selection,
		// and only for code that reads it after this Update.
		CurAxis = false;
		// Every component except the one NowFocusComponent returns ignores input, so stacked
		// windows do not react to the same key.
		if (UIFocusManager.NowFocusComponent != this)
		{
			return;
		}
		if (CheckExInputAction != null)
		{
			CheckExInputAction();
		}
		else
		{
			CheckEXInput();
		}
	}

	/// <summary>既定の入力処理：方向、決定、キャンセル</summary>
	public void CheckEXInput()
	{
		// The else-if chain handles at most one key per frame, in the order up, down, left, right,
		// submit, cancel, so pressing up and Return together only moves.
		if (Input.GetKeyDown(KeyCode.UpArrow)) { Move(PadInputDir.UP); }
		else if (Input.GetKeyDown(KeyCode.DownArrow)) { Move(PadInputDir.DOWN); }
		else if (Input.GetKeyDown(KeyCode.LeftArrow)) { Move(PadInputDir.LEFT); }
		else if (Input.GetKeyDown(KeyCode.RightArrow)) { Move(PadInputDir.RIGHT); }
		else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0)) { Submit(); }
		else if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.JoystickButton1)) { Cancel(); }
	}

	void Submit()
	{
		if (onSubmitKeyAction != null)
		{
			// The custom action gets the selection even when it is null.
			onSubmitKeyAction(m_selected);
		}
		else if (m_selected != null)
		{
			m_selected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	void Cancel()
	{
		if (onCancelKeyAction != null)
		{
			onCancelKeyAction();
		}
		else if (m_cancel_button != null)
		{
			// Cancel takes two presses: the first only moves the cursor to the cancel button, the
			// second clicks it; with neither an action nor a button set, cancel does nothing.
			if (m_selected != m_cancel_button)
			{
				SelectObject(m_cancel_button, false);
			}
			else
			{
				m_cancel_button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>dir へカーソルを動かす</summary>
	void Move(PadInputDir dir)
	{
		GameObject next = null;
		UIFocusableItemLinkElem link;
		// A link wins over the default move, and its target is not checked with IsSelectable, so a
		// link can lead to an inactive object.
		if (m_selected != null && m_links.TryGetValue(m_selected, out link) && link.Get(dir) != null)
		{
			next = link.Get(dir);
		}
		else if (UsesDefaultMove(dir))
		{
			// Example: with parts A, B, C and B selected, DOWN gives C and UP gives A.
			next = Step(dir == PadInputDir.UP || dir == PadInputDir.LEFT ? -1 : 1);
		}
		// A failed or self-returning move, as with one selectable part that wraps back to itself,
		// fires no callback and leaves CurAxis false.
		if (next == null || next == m_selected)
		{
			return;
		}
		SelectObject(next, true);
		CurAxis = true;
		if (OnCursorMoveAction != null)
		{
			OnCursorMoveAction(next);
		}
	}

	bool UsesDefaultMove(PadInputDir dir)
	{
		bool horizontal = dir == PadInputDir.LEFT || dir == PadInputDir.RIGHT;
		// disableDefaultMove stops all four directions, disableDefaultLRMove only left and right;
		// links still work in both cases.
		if (disableDefaultMove || (horizontal && disableDefaultLRMove))
		{
			return false;
		}
		if (defaultMoveIgnoreCond != null && m_selected != null && defaultMoveIgnoreCond(m_selected))
		{
			return false;
		}
		if (horizontal)
		{
			// Left and right are blocked in vertical modes, and up and down in horizontal ones;
			// other modes allow both.
			return Array.IndexOf(kVerticalModes, m_mode) < 0;
		}
		return Array.IndexOf(kHorizontalModes, m_mode) < 0;
	}

	// 並び順で step 方向の次の選択できるオブジェクト
	GameObject Step(int step)
	{
		int count = m_parts.Count;
		if (count == 0)
		{
			return null;
		}
		// Only STOP and NoLoop stop at the ends; every other mode wraps.
		bool wrap = Array.IndexOf(kNoWrapModes, m_mode) < 0;
		int index = m_parts.IndexOf(m_selected);
		if (index < 0)
		{
			// An unlisted or null selection starts just outside the list, so a forward step looks
			// at index 0 first and a backward step at the last index.
			index = step > 0 ? -1 : count;
		}
		// The loop takes at most count steps, so the search visits each part once and, when
		// wrapping, may end back on the current selection.
		for (int i = 0; i < count; ++i)
		{
			index += step;
			if (index < 0 || index >= count)
			{
				if (!wrap)
				{
					return null;
				}
				// Example with count 5: index -1 becomes 4 and index 5 becomes 0.
				index = (index + count) % count;
			}
			if (IsSelectable(m_parts[index]))
			{
				return m_parts[index];
			}
		}
		return null;
	}

	bool IsSelectable(GameObject obj)
	{
		if (obj == null || !obj.activeInHierarchy)
		{
			return false;
		}
		if (!enableDisabledColMove)
		{
			// Only a 3D Collider is checked; an object without one counts as selectable.
			Collider collider = obj.GetComponent<Collider>();
			if (collider != null && !collider.enabled)
			{
				return false;
			}
		}
		return true;
	}
}
