/*
 * Runs the modal "searching for a party" window. Create builds it under the 2D UI root and can
 * store a result callback, and Awake stretches its collider over the UI root and focuses the break
 * button. Callers start their search coroutine through SeartingStart so that it runs on this
 * window. Meanwhile Update animates trailing dots on the searching text, and pressing the break
 * button reports Break with no party list to the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// パーティ検索中のGUI
/// </summary>
public class PartySearchingWindow : UiPanelControl
{
    /// <summary>
    /// A search routine receives the destination callback, a repeat count and two time values, and
    /// SeartingStart runs it as a coroutine.
    /// </summary>
    public delegate IEnumerator SearchingHandler<T>(System.Action<T> dst, int roop_count, float limitTime, float waitTime);
	/// <summary>
	/// 結果のCode
	/// </summary>
	public enum SearchResult : byte
	{
		Faild = 0,
		OK = 1,
		Break = 2,
		NotExist = 3,
	}

	[SerializeField]
	private UILabel m_TitleLabel;
	public string TitleText { set { m_TitleLabel.text = value; } }
	[SerializeField]
	private UILabel m_BreakButtonLabel;
	public string BreakButtonText { set { m_BreakButtonLabel.text = value; } }
	[SerializeField]
	private UILabel m_TextLabel;
	public string MessageText { set { m_TextLabel.text = value; } }
	[SerializeField]
	private UILabel m_SearchingLabel;
	[SerializeField]
	private UISprite m_SearchingSprite;
	[SerializeField]
	private BoxCollider m_Collider;

	private readonly int DOT_MAX = 4;
	private readonly float DOT_INTERVAL = 0.7f;
	private readonly char DOT_CHAR = '・';

	private string m_BaseText = string.Empty;
	public string SearchingText {
		set {
			m_BaseText = value;
			m_SearchingLabel.text = m_BaseText;
		}
	}
	
	private float m_DotTimer;
	private int m_DotCount;

	/// <summary>
	/// Receives the outcome. The parameterless Create leaves it null, in which case breaking
	/// reports nothing.
	/// </summary>
	public System.Action<SearchResult, PartyAcceptInfo[]> m_Result;
	private bool m_InterruptionFlag;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
    public static PartySearchingWindow Create(System.Action<SearchResult, PartyAcceptInfo[]> result)
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartySearchingWindow").GetComponent<PartySearchingWindow>();
        window.m_Result = result;

        return window;
    }

    public static PartySearchingWindow Create()
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartySearchingWindow").GetComponent<PartySearchingWindow>();

        return window;
    }

    private void ColliderSet()
    {
        // Uses depth 0 with the UI root's width and height, so the collider spans the whole UI
        // area.
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
    }

    protected override void Awake()
	{
		base.Awake();
        ColliderSet();
        SetFocus();
    }

	// パーティを探しています・・・
	private void Update()
	{
		m_DotTimer += Time.deltaTime;
		// Example: each time more than 0.7 seconds pass, the count steps 1, 2, 3 and then wraps to
		// 0, so the label shows the base text followed by one, two, three dots, then none.
		if( m_DotTimer > DOT_INTERVAL ) {
			m_DotTimer = 0;
			m_DotCount++;
			if( m_DotCount >= DOT_MAX ) {
				m_DotCount = 0;
			}
			// The label is rebuilt from m_BaseText each time so dots never pile up; setting
			// SearchingText resets the label but not the count.
			m_SearchingLabel.text = m_BaseText;
			for( int i = 0; i < m_DotCount; i++ ) {
				m_SearchingLabel.text += DOT_CHAR;
			}
		}
	}

	/// <summary>
	/// 外から検索を呼ぶときに使用してください。
	/// </summary>
	/// <param name="method"></param>
	/// <param name="dst"></param>
	/// <param name="roop_count"></param>
	/// <param name="limitTime"></param>
	/// <param name="waitTime"></param>
	/// <returns></returns>
	public Coroutine SeartingStart<T>(SearchingHandler<T> method, System.Action<T> dst, int roop_count, float limitTime, float waitTime)
	{
		// The coroutine is started on this component, so Unity stops the search when the window
		// object is destroyed or deactivated.
		return StartCoroutine(method.Invoke(dst, roop_count, limitTime, waitTime));
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// ボタンが押されたときの処理
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "BreakButton":
				{
					// 中断
					m_InterruptionFlag = true;
					if (m_Result != null)
					{
						m_Result(SearchResult.Break, null);
					}
				}
				break;
		}

		yield return null;
	}

    private void SetFocus()
    {
    	// The break button, taken as the label's parent object, is the only focus target.
    	UIFocusableComponent.CreateAndSetFocus(new GameObject[] { m_BreakButtonLabel.transform.parent.gameObject }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }
}
