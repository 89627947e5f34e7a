/*
 * Shows the first tutorial message (text entry 1) with the main UI hidden. Once the player closes
 * it, sets progress to the move-controls step, saves it, shows the main UI again and destroys
 * itself.
 */
using System.Collections;
using UGUI;
using UnityEngine;

/// <summary>
/// フィールドにインしてすぐに表示。
/// 最初のメッセージウィンドウの表示
/// </summary>
public class TutorialFirstInMessage : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(DispMessageWindow());
    }

    // Update is called once per frame
    private void Update()
    {

    }

    private IEnumerator DispMessageWindow()
    {
        UIManager.MainUIVisible = false;

        PagedMessageWindow message = PagedMessageWindow.Create(null, 0f);
        message.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(
                1).text);

        // Loops until the message window destroys itself.
        while (message)
        {
            yield return null;
        }

        TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE;
        TutorialManager.inst.SaveProgress();

        UIManager.MainUIVisible = true;

        Destroy(this.gameObject);
    }
}
