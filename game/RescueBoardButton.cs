/*
 * Main screen button that hides the main UI and opens the rescue board, whose close callback shows
 * the main UI again; SetDisplayable activates or deactivates the whole object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RescueBoard.Ctrl;

//****************************************************
// レスキュー掲示板ボタン
//****************************************************
public class RescueBoardButton : MonoBehaviour
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private Text buttonText;

	private List<int> ignoreFieldNoList;

	void Awake()
	{
		SetText();
		button.onClick.AddListener( OnClick );
	}

	//翻訳の適用
	void SetText()
	{
		buttonText.text = StringTable.GetStringTable( 5839 );
	}

	void OnClick()
	{
		// Hidden before the board is created so that its close callback is what restores it.
		UIManager.MainUIVisible = false;
		var controller = RescueBoardController.Create( ()=>{ UIManager.MainUIVisible = true; } );
	}

	public void SetDisplayable( bool isOptionEnable )
	{
		this.gameObject.SetActive( isOptionEnable );
	}
}
