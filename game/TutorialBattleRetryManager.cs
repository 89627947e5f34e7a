/*
 * Shows the tutorial battle retry window, waits until the player's choice hides it, then acts on
 * that choice and destroys its own game object. Try and easy try ask the server to spawn the
 * normal or the easy tutorial monster. Both use the monster level from TutorialManager and a
 * position with its distance on z, and repeat the request for as long as it returns CONNECT_ERROR.
 * Wait shows a paged message and waits for it to close.
 */
using System.Collections;
using UnityEngine;

public class TutorialBattleRetryManager : MonoBehaviour
{
    private GameObject m_BattleRetryWindow;

    private IEnumerator Start()
    {
        m_BattleRetryWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialBattleRetryWindow");

        // The window's click handler sets m_Button and then deactivates the window, so an inactive
        // window means a choice has been made.
        while (m_BattleRetryWindow.activeSelf)
        {
            yield return null;
        }

        TutorialBattleRetryWindow.ButtonKind kind =
            m_BattleRetryWindow.GetComponent<TutorialBattleRetryWindow>().m_Button;
        // The choice is read before Destroy, because the component goes away with the object.
        Destroy(m_BattleRetryWindow);

        switch (kind)
        {
            case TutorialBattleRetryWindow.ButtonKind.TRY:
            {
                ServerApiResult result = ServerApiResult.CONNECT_ERROR;

                // result starts at CONNECT_ERROR so the request runs at least once; any other
                // result, success or not, ends the loop.
                while (result == ServerApiResult.CONNECT_ERROR)
                {
                    yield return CommonApi.CallTutorialSpecialPopMobStart(popResult => result = popResult,
                        TutorialManager.inst.TUTORIAL_NORMAL_MONSTER,
                        TutorialManager.inst.TUTORIAL_MONSTER_LEVEL,
                        new Vector3(0f, 0f, (float)TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE)
                    );
                }
                break;
            }
            case TutorialBattleRetryWindow.ButtonKind.EASY_TRY:
            {
                ServerApiResult result = ServerApiResult.CONNECT_ERROR;

                while (result == ServerApiResult.CONNECT_ERROR)
                {
                    yield return CommonApi.CallTutorialSpecialPopMobStart(popResult => result = popResult,
                        TutorialManager.inst.TUTORIAL_EASY_MONSTER,
                        TutorialManager.inst.TUTORIAL_MONSTER_LEVEL,
                        new Vector3(0f, 0f, (float)TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE)
                    );
                }
                break;
            }
            case TutorialBattleRetryWindow.ButtonKind.WAIT:
            {
                TutorialPagedMessageWindow page = TutorialPagedMessageWindow.Create();
                page.SetMessage(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("ちょっと待って").text);

                // A destroyed Unity object compares as false, so this waits until the message
                // window removes itself.
                while (page)
                {
                    yield return null;
                }
                break;
            }
        }

        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
