/*
 * Shows the account carry-over prompt. ShowWindow creates the panel, subscribes the caller's
 * callback and waits until the panel is destroyed. Each button reports false for close or true for
 * carry-over, then destroys the panel. If the panel goes away any other way, the callback is never
 * called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class InheritingMainWindow : UGUI.UIPanel
{
	[SerializeField]
	Text _titleLabel;

	[SerializeField]
	Text _messageLabel;

	[SerializeField]
	Text _cloaseButtonLabel;

	[SerializeField]
	Text _inheritButtonLabel;


	/// <summary>
	/// The labels are reached through virtual properties, so a subclass can supply different Text
	/// components for Awake to fill.
	/// </summary>
	protected virtual Text titleLabel { get { return _titleLabel; } }
	protected virtual Text messageLabel { get { return _messageLabel; } }
	protected virtual Text cloaseButtonLabel { get { return _cloaseButtonLabel; } }
	protected virtual Text inheritButtonLabel { get { return _inheritButtonLabel; } }


	protected virtual event Action<bool> onSelectInherit = null;

	static InheritingMainWindow Create()
	{
		return UIUtil.CreatePanelUI<InheritingMainWindow>("ui/Inheriting/InheritingMainWindow", CanvasManager.Layer.System);
	}

	public static IEnumerator ShowWindow(Action<bool> dest)
	{
		var window = Create();

		window.onSelectInherit += dest;

		// A destroyed window converts to false, so this waits until one of the buttons destroys
		// it.
		yield return new WaitWhile(() => window);
	}

	public void OnCloseButton()
	{
		if (onSelectInherit != null)
		{
			onSelectInherit(false);
		}

		Destroy(gameObject);
	}

	public void OnInheritButton()
	{
		if (onSelectInherit != null)
		{
			onSelectInherit(true);
		}

		Destroy(gameObject);
	}

	protected virtual void Awake()
	{
		titleLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI1);
		messageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI2);
		cloaseButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI3);
		inheritButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI4);
	}
}
