/*
 * Runs one step of the controls tutorial, chosen by TutorialManager's progress: move, attack or
 * shortcut. Start first loads the texts from the tutorial text data. A coroutine then shows them,
 * advances progress to the next step, saves it and destroys this object. On the move step only, a
 * greeting and a skip window come first. If the skip window reports m_isListen false, a yes/no
 * window follows: yes shows a farewell message and requests a map change to the lobby field, no
 * destroys this object. Neither answer advances progress.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 操作説明画面を開く
/// </summary>
public class TutorialControlManager : MonoBehaviour
{
    // 操作説明画面のめっせーじ
    private string m_Msg1;
    private string m_Msg2;
    private TutorialSkipWindow m_SkipWindow;

	// Use this for initialization 
	void Start ()
    {
        GetMessage();

        // 操作説明画面を開く
        StartCoroutine(TutorialTask());
	}

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// メッセージを取得
    /// </summary>
    private void GetMessage()
    {
        // 挨拶メッセージ（最初だけ出る）
        if (TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE)
        {
            // m_Msg1 stays null on other steps; TutorialTask reads it only on the move step.
            m_Msg1 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("あいさつ").text;
        }

        // Progress values outside these three leave m_Msg2 null.
        switch (TutorialManager.inst.m_Progress)
        {
            // 移動説明
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE:
                m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("移動方法").text;
                break;

            // 攻撃説明
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK:
                m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("攻撃、回避").text;

                break;

            //ショートカット
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT:
                m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("ショートカット").text;
                // The shortcut step appends the end-of-controls text, joined by a <next> marker,
                // so both texts go into one message.
                m_Msg2 += "<next>" + GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("操作説明終了").text;
                break;
        }
    }

    /// <summary>
    /// チュートリアル本体の処理
    /// </summary>
    private IEnumerator TutorialTask()
    {
        TutorialPagedMessageWindow msg = null;

        // 挨拶（最初だけ専用の処理が入る）
        if (TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE)
        {
            msg = TutorialPagedMessageWindow.Create();
            // メッセージを送る
            msg.SetMessage(m_Msg1);
            // メッセージウィンド
            while (msg)
            {
                yield return null;
            }
            // The skip window hides itself once answered; its m_isListen is read before the object
            // is destroyed.
            GameObject skipwindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialSkipWindow");
            TutorialSkipWindow skipcom = skipwindow.GetComponent<TutorialSkipWindow>();
            // チュートリアルスキップ窓を開く
            while (skipwindow.activeSelf)
            {
                yield return null;
            }

            bool isListen = skipcom.m_isListen;
            Destroy(skipwindow);
            if (!isListen)
            {
                GameObject windowObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
                // The component is added here and configured before the wait; its m_result is read
                // once the object becomes inactive.
                YesNoWindow window = windowObject.AddComponent<YesNoWindow>();
                window.SetModal();
                window.SetButtonText("はい", "いいえ");
                window.SetText("エントランスへ移動", "本当によろしいですか？");
                while (windowObject.activeSelf)
                {
                    yield return null;
                }
                bool result = window.m_result;
                Destroy(windowObject);

                if (result)
                {
                    //メッセージを送る
                    msg = TutorialPagedMessageWindow.Create();
                    msg.SetMessage("承知いたしました。\n" +
                                         "数々の困難が待ち受けているかも知れません\n" +
                                         "貴方様のご無事をお祈り致します。"
                                         );
                    // Keeps the window's x and y and sets its z to this object's z minus 10.
                    msg.transform.localPosition = new Vector3(msg.transform.localPosition.x,
                                                             msg.transform.localPosition.y,
                                                             this.gameObject.transform.localPosition.z - 10
                                                             );
                    while (msg)
                    {
                        yield return null;
                    }

                    // The lobby field id followed by fixed position values; the coroutine ends
                    // here without advancing progress or destroying this object.
                    GameCommandApi.RequestCommand("mapchange", new object[]{
                                                FieldSpecialInfo.SystemFieldLoby.fieldId,
                                                -4, 4, 40, 180});

                    yield break;

                }
                else
                {
                    Destroy(this.gameObject);
                    yield break;
                }
            }
        }

        //操作説明
        msg = TutorialPagedMessageWindow.Create();
        //メッセージを送る
        msg.SetMessage(m_Msg2);
        //メッセージウィンドが解除されるまで待つ
        while (msg)
        {
            yield return null;
        }


        // 次へ
        switch (TutorialManager.inst.m_Progress)
        {
            // Each step moves to the next, and shortcut is followed by CONTROL_RE_TUTORIAL; any
            // other value is left unchanged but is still saved below.
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE:
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK;
                break;

            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK:
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT;
                break;

            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT:
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_RE_TUTORIAL;
                break;
        }
        // クエスト生成に行く前に一旦現在のチュートリアル状態をセーブしておく
        TutorialManager.inst.SaveProgress();
        Destroy(this.gameObject);
    }
}
