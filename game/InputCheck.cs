/*
 * Text input of the game's windows: an NGUI input that shows m_placeholderText while it is empty,
 * and keeps the size the label is given for that placeholder (defaultFontSize).
 */
using UnityEngine;

public class InputCheck : UIInput
{
	/// <summary>未入力時に表示する文字</summary>
	public string m_placeholderText
	{
		get { return defaultText; }
		set { defaultText = value; }
	}

	/// <summary>未入力表示の文字サイズ</summary>
	public Vector3 defaultFontSize = Vector3.one;
}
