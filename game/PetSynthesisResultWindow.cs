//=============================================================================
// PetSynthesisResultWindow
//=============================================================================

using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

// <summary>
// PetSynthesisResultWindow
// </summary>
public class PetSynthesisResultWindow : UiPanelControl
{	
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField] private UILabel m_TitleLabel = null;

	/// <summary>
	/// OKボタンラベル
	/// </summary>
	[SerializeField] private UILabel m_OkButtonLabel = null;

	/// <summary>
	/// 素材ペットバナー
	/// </summary>
	[SerializeField] private ResultPetBar m_BasePetBar = null;

	/// <summary>
	/// 結果ペットバナー
	/// </summary>
	[SerializeField] private ResultPetBar m_ResultPetBar = null;

	[SerializeField] private UISprite m_LvUpIcon = null;

    /// <summary>
    /// 結果コールバック
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result = null;

	/// <summary>
	/// フォーカスComponent
	/// </summary>
	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>生成したPetSynthesisResultWindow</returns>
    public static PetSynthesisResultWindow Create(System.Action<GameConstants.WindowResult> result, PetData base_data, PetData after_data, Boolean is_gSuccess)
	{
		// Instantiates the window prefab under the 2D UI root and takes its
		// PetSynthesisResultWindow component. Init runs before the window is returned, so the
		// caller gets the labels and focus already set.
		PetSynthesisResultWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetSynthesisResultWindow").GetComponent<PetSynthesisResultWindow>();
        window.Init(result, base_data, after_data, is_gSuccess);
		return window;
	}
    
	// <summary>
	/// 初期化
	/// </summary>
	private void Init(System.Action<GameConstants.WindowResult> result, PetData base_data, PetData after_data, Boolean is_gSuccess)
    {
   		// The callback is kept for both exit paths, the OK button and the back key. Each path
   		// calls it without a null check, so callers must pass a non-null action.
   		this.m_Result = result;
        // Both pet bars are filled through this coroutine, which can run over later frames while
        // its server requests finish. The title, OK label and focus below are set at once.
        base.StartCoroutine(Init(base_data, after_data));
        // A true is_gSuccess picks the great-success title, and false shows the ordinary success
        // title.
        m_TitleLabel.text = (is_gSuccess) ? StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_GREAT_SUCCESS) : StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS_SUCCESS);
        m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
        SetFocus();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Init(PetData base_data, PetData after_data)
    {
        // The result bar starts only after the base bar has finished, so their status requests
        // never overlap.
        yield return m_BasePetBar.SetBasePetData(base_data);
        yield return m_ResultPetBar.SetResultPetData(after_data, base_data);
    }
    /// <summary>
    /// 子が押された時
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Clicks are dispatched by the child GameObject's name. Only "OkButton" is handled, and
        // any other child click is ignored.
        switch(component.name)
        {
            //OKボタン
            case "OkButton":
                m_Result(GameConstants.WindowResult.OK);
                // The callback runs first, while this window still exists.
                Destroy(gameObject);
            break;
        }
    }

    /// <summary>
    /// 端末のBackキーが押された時呼ばれます
    /// </summary>
    public override void OnBackKey()
    {
        // While OverlayUiPanelControl.isExist is true, the back key is ignored here and this
        // window stays open.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        // The back key reports the same OK result as the button, so callers cannot tell the two
        // apart.
        m_Result(GameConstants.WindowResult.OK);
        Destroy(gameObject);
    }

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		// フォーカスの設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ALL, gameObject);
	}
	/// <summary>
	/// 選択可能対象一覧取得関数
	/// </summary>
	/// <returns>選択可能対象リスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		
		// The OK button is the only focus target. It is reached as the parent of its label, so the
		// label must stay a direct child of the button object.
		focusObjList.Add(m_OkButtonLabel.transform.parent.gameObject);
		
		return focusObjList;
	}
    
}
