/*
 * Runs the terms-of-use agreement as a small state machine. Init downloads PAGE_MAX pages of terms
 * text, falling back to another language if needed, then initializes the starting SelectState. The
 * caller then calls Calc repeatedly: Calc asks the current state for its successor, calls Init on
 * any newly returned state, and publishes isAgree. Each state only polls fields that its dialog's
 * callback wrote.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UGUI;

public class TermManager : MonoBehaviour {

	/// <summary>
	/// Each state opens its dialog in Init; in Update it returns itself while waiting, or a fresh
	/// state to move to.
	/// </summary>
	private interface ITermState
	{
		bool isAgree();
		void Init(string[] _arg, TermManager manager);
		ITermState Update();
	}

	private class SelectState : ITermState
	{
		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_TITLE_LABEL);
		private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_LABEL);
		private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_TITLE_LABEL);
		private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_YES_BUTTON);
		private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_NO_BUTTON);
		private YesNoCancelDialog ynWnd;
		private bool bAgree;
		private YesNoCancelDialog.Result sbState = YesNoCancelDialog.Result.None;

		public SelectState()
		{
		}

		public void Init(string[] _arg, TermManager manager)
		{
			this.ynWnd = YesNoCancelDialog.Create(delegate (YesNoCancelDialog.Result res) 
			{
				this.sbState = res;
			}, this.LABEL_TITLE, this.LABEL_WINDOW, this.LABEL_YES_BUTTON, this.LABEL_BUTTON, this.LABEL_NO_BUTTON, YesNoCancelDialog.Result.Cancel, DialogBase.BackgroundType.BlurButton, CanvasManager.Layer.LEVEL_WINDOW);
		}

		/// <summary>
		/// Stays put on YES and reports agreement from then on; the other two results build a new
		/// state, and Calc initializes it, which opens its window.
		/// </summary>
		public ITermState Update()
		{
			switch (this.sbState)
			{
				case YesNoCancelDialog.Result.Yes:
					this.bAgree = true;
					break;
				case YesNoCancelDialog.Result.No:
					return new ViewTermState();
				case YesNoCancelDialog.Result.Cancel:
					return new DisAgreeState();
			}
			return this;
		}

		public bool isAgree()
		{
			return this.bAgree;
		}
	}

	private class ViewTermState : ITermState
	{
		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_TITLE_LABEL);
		private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_VIEW_WINDOW_YES_BUTTON);
		private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_VIEW_WINDOW_NO_BUTTON);
		private TermViewWindow termWnd;
		private bool bRes;

		public ViewTermState()
		{
		}

		public void Init(string[] _arg, TermManager manager)
		{
			// The window reports false on a page flip and true when it closes, so only closing
			// leads back to the agree/decline dialog.
			this.termWnd = TermViewWindow.Create(delegate (bool res) 
			{
				this.bRes = res;
			});
			this.termWnd.pageText = _arg;
			this.termWnd.SetButtonLabel(this.LABEL_YES_BUTTON, this.LABEL_NO_BUTTON);
			// Opens on the first page; TermViewWindow flips between the two entries of _arg.
			this.termWnd.SetMsgLabel(this.LABEL_TITLE, _arg[0]);
		}

		public ITermState Update()
		{
			if (bRes)
			{
				return new SelectState();
			}
			return this;
		}

		public bool isAgree()
		{
			return false;
		}
	}

	private class DisAgreeState : ITermState
	{
		private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_SELECT_WINDOW_TITLE_LABEL);
		private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_DISAGREE_WINDOW_BUTTON);
		private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TABLE_NO_TITLE.TERM_MANAGER_DISAGREE_WINDOW_LABEL);
		private bool bRes;

		public DisAgreeState()
		{
		}

		public void Init(string[] _arg, TermManager manager)
		{
			// Once the notice is dismissed, the flow returns to the agree/decline dialog, so
			// declining only loops back.
			manager.StartCoroutine(CommonApi.MessageBoxTask(delegate 
			{
				this.bRes = true;
			}, this.LABEL_TITLE, this.LABEL_WINDOW, this.LABEL_BUTTON, false, manager.UIRootObj, null, true));
		}

		public ITermState Update()
		{
			if (bRes)
			{
				return new SelectState();
			}
			return this;
		}

		public bool isAgree()
		{
			return false;
		}
	}

	private GameObject uiRootObj;

	private TermManager.ITermState currentState = new TermManager.SelectState();

	private TermManager.ITermState oldState;

	public bool isAgree;

	private string[] termStr;

	private readonly int PAGE_MAX = 2;

	public GameObject UIRootObj
	{
		// Found by name on first use and cached; it is the parent for the decline message box.
		get { return this.uiRootObj ?? (this.uiRootObj = GameObject.Find("UI Root (2D)")); }
	}

	public IEnumerator Init()
	{
		string[] termURL = GameConstants.GetTermURL(StringTable.languageType,StringTable.languageType, GameSystemBase.isUnderReview);

		this.termStr = new string[this.PAGE_MAX];
		int cnt;
		for (cnt=0; cnt < this.PAGE_MAX; ++cnt)
		{
			string wwwError = null;
			// Each page gets two attempts. After a first failure, the URL list is rebuilt for a
			// fallback language: Simplified Chinese for Traditional Chinese, Japanese or English
			// players, and English for everyone else. After a second failure, it is rebuilt for
			// the player's own language. Because termURL is shared, a page that succeeds on the
			// fallback leaves later pages starting with the fallback URL.
			int retryCnt = 2;
			while (retryCnt > 0)
			{
				System.Action<string, string, string> callBack = delegate (string text, string error, string status)
				{
					// The callback runs during the yield below, while cnt still holds this page's
					// index.
					this.termStr[cnt] = text;
					wwwError = error;
				};
                string url = termURL[cnt];
                Hashtable param = new Hashtable();
                param.Add("Cache-Control", "no-cache");
				yield return StartCoroutine(WWWUtil.HttpRequestWithRetryTask(callBack, url, param));

				// Success needs non-empty text and no error; after two failed attempts the page
				// can stay empty.
				if (!string.IsNullOrEmpty(this.termStr[cnt]) && string.IsNullOrEmpty(wwwError))
				{
					break;
				}

				LanguageType targetLanguageType = StringTable.languageType;
				if (retryCnt > 1)
				{
					targetLanguageType = (StringTable.languageType == LanguageType.TRADITIONAL_CHINESE ||
															StringTable.languageType == LanguageType.JAPANESE ||
															StringTable.languageType == LanguageType.ENGLISH) ? LanguageType.SIMPLE_CHINESE : LanguageType.ENGLISH;
				}
                termURL = GameConstants.GetTermURL(targetLanguageType, StringTable.languageType, GameSystemBase.isUnderReview);

				--retryCnt;
			}
		}

		// The starting state is initialized only after all pages are fetched; setting oldState to
		// it stops Calc from initializing it a second time.
		currentState.Init(termStr, this);
		oldState = currentState;
	}

	public void Calc()
	{
		// A reference comparison detects a transition, so a state that returns itself is not
		// initialized again.
		currentState = currentState.Update();
		if (oldState != currentState)
		{
			currentState.Init(termStr, this);
		}
		oldState = currentState;

		this.isAgree = currentState.isAgree();
	}
}
