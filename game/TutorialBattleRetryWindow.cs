/*
 * Retry window for the tutorial battle: a click on one of its named buttons records the choice in
 * m_Button and hides the whole window, which TutorialBattleRetryManager polls for.
 */
using UnityEngine;

public class TutorialBattleRetryWindow : UiPanelControl
{
    public enum ButtonKind
    {
        TRY,
        EASY_TRY,
        WAIT
    }

    public ButtonKind m_Button;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnChildClick(GameObject component)
    {
        ClickTask(component);
    }

    /// <summary>
    /// ボダンクリックの様々な処理を行う
    /// </summary>
    private void ClickTask(GameObject component)
    {
        // Matched on the clicked object's name; any other name leaves m_Button unchanged but still
        // hides the window below.
        switch (component.name)
        {
            case "TryButton":
                // Both try choices also set tutorial progress to BATTLE; wait does not.
                m_Button = ButtonKind.TRY;
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                break;
            case "EasyTryButton":
                m_Button = ButtonKind.EASY_TRY;
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                break;
            case "WaitButton":
                m_Button = ButtonKind.WAIT;
                break;
        }

        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

}
