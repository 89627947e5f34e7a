/*
 * Base of the game's NGUI windows. Buttons of a window carry a UiComponentControl whose
 * panelControll is the window, so their click, press, submit, scroll and drag arrive here in the
 * OnChild* methods that the windows override. The device back key (Escape) goes once per frame
 * to the newest open window that sits inside no other window; by default it runs inputEvent,
 * which windows fill with their own back action. Windows make their prefabs with CreateUi and
 * show the connecting dialog with CreateConnectDialog / DeleteConnectDialog.
 */
using System;
using UnityEngine;

public class UiPanelControl : MonoBehaviour
{
	// フレーム毎に一度だけバックキーを配る
	static int s_back_key_frame = -1;

	/// <summary>バックキーで呼ばれる処理（既定の OnBackKey が呼ぶ）</summary>
	protected Action inputEvent;

	protected virtual void Awake()
	{
	}

	protected virtual void LateUpdate()
	{
		RedirectUnwiredChildren(transform);
		if (!Input.GetKeyDown(KeyCode.Escape) || s_back_key_frame == Time.frameCount)
		{
			return;
		}
		s_back_key_frame = Time.frameCount;
		UiPanelControl top = FindTopPanel();
		if (top != null)
		{
			top.OnBackKey();
		}
	}

	// A prefab's buttons carry a UiComponentControl that points at their window; a blank prefab has
	// none, so each child without one is pointed at the nearest window above it.
	void RedirectUnwiredChildren(Transform parent)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (child.GetComponents<UiPanelControl>().Length > 0)
			{
				continue;
			}
			if (child.GetComponents<UiComponentControl>().Length == 0)
			{
				child.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			}
			RedirectUnwiredChildren(child);
		}
	}

	// 一番新しく開いた、他のウィンドウの中にないウィンドウ
	static UiPanelControl FindTopPanel()
	{
		UiPanelControl top = null;
		foreach (UiPanelControl panel in FindObjectsOfType<UiPanelControl>())
		{
			if (!panel.isActiveAndEnabled || panel.transform.parent != null && panel.transform.parent.GetComponentInParent<UiPanelControl>() != null)
			{
				continue;
			}
			if (top == null || panel.GetInstanceID() > top.GetInstanceID())
			{
				top = panel;
			}
		}
		return top;
	}

	/// <summary>バックキー処理</summary>
	public virtual void OnBackKey()
	{
		if (inputEvent != null)
		{
			inputEvent();
		}
	}

	bool m_in_back_event;

	/// <summary>バックキーと同じ処理を行う（inputEvent から呼ぶ窓用）</summary>
	protected void BackEvent()
	{
		if (m_in_back_event)
		{
			return;
		}
		m_in_back_event = true;
		OnBackKey();
		m_in_back_event = false;
	}

	GameObject m_back_button;
	GameObject m_yes_button;
	GameObject m_no_button;
	Action<bool> m_yes_no_answer;

	/// <summary>back_button の入力をこの窓へ回し、その押下をバックキーと同じにする（既定の OnChildClick）</summary>
	protected void SetBackButton(GameObject back_button)
	{
		m_back_button = back_button;
		AddRedirectComponentToChild(back_button);
	}

	/// <summary>はい／いいえのボタン（各ラベルの親）の入力をこの窓へ回し、その押下で answer(true / false) を呼ぶ（既定の OnChildClick）</summary>
	protected void SetYesNoButtons(UILabel yes_label, UILabel no_label, Action<bool> answer)
	{
		m_yes_button = yes_label.transform.parent.gameObject;
		m_no_button = no_label.transform.parent.gameObject;
		m_yes_no_answer = answer;
		AddRedirectComponentToChild(m_yes_button);
		AddRedirectComponentToChild(m_no_button);
	}

	/// <summary>子供クリック処理</summary>
	public virtual void OnChildClick(GameObject component)
	{
		if (component == null)
		{
			return;
		}
		if (component == m_back_button)
		{
			OnBackKey();
		}
		else if (component == m_yes_button || component == m_no_button)
		{
			m_yes_no_answer(component == m_yes_button);
		}
	}

	/// <summary>子供の決定（サブミット）処理</summary>
	public virtual void OnChildSubmit(GameObject component)
	{
	}

	/// <summary>子供の押下処理</summary>
	public virtual void OnChildPress(GameObject component, bool isPressed)
	{
	}

	/// <summary>子供のスクロール処理</summary>
	public virtual void OnChildScroll(GameObject component, float delta)
	{
	}

	/// <summary>子供のドラッグ処理</summary>
	public virtual void OnChildDrag(GameObject component, Vector2 delta)
	{
	}

	/// <summary>UI を作る（CommonApiBase.CreateUi と同じ）</summary>
	protected static GameObject CreateUi(string rootPath, string resourcePath)
	{
		return CommonApiBase.CreateUi(rootPath, resourcePath);
	}

	protected static GameObject CreateUi(string rootPath, string resourcePath, bool multipleOk)
	{
		return CommonApiBase.CreateUi(rootPath, resourcePath, multipleOk);
	}

	/// <summary>通信中ダイアログ（CommonUtilBase と同じ）</summary>
	protected static void CreateConnectDialog()
	{
		CommonUtilBase.CreateConnectDialog();
	}

	protected static void DeleteConnectDialog()
	{
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// child とその下の全てのオブジェクトの入力をこのウィンドウへ回す
	/// </summary>
	protected void AddRedirectComponentToChild(GameObject child)
	{
		UiComponentControl control = child.GetComponent<UiComponentControl>();
		if (control == null)
		{
			control = child.AddComponent<UiComponentControl>();
		}
		control.panelControll = this;
		AddRedirectComponentToAllChild(child);
	}

	/// <summary>
	/// parent の下の全てのオブジェクトの入力をこのウィンドウへ回す
	/// </summary>
	protected void AddRedirectComponentToAllChild(GameObject parent)
	{
		for (int i = 0; i < parent.transform.childCount; ++i)
		{
			AddRedirectComponentToChild(parent.transform.GetChild(i).gameObject);
		}
	}
}
