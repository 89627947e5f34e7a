/*
 * Provides a framed OK dialog that callers configure after Create. They set texts through SetMsg,
 * assign ClickAction and can call SetModal; the properties expose the serialized widgets for
 * further changes. Awake installs a no-op ClickAction and focuses the OK button. Clicking the
 * child named OKButton or pressing back runs ClickAction and then destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  フレームのあるOKダイアログクラス
/// </summary>
public class OKWindowWithFrame : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_Msg;
    [SerializeField]
    private UILabel m_FrameMsg;
    [SerializeField]
    private BoxCollider m_Col;
    [SerializeField]
    private UISprite m_BackSprite;
    [SerializeField]
    private UISprite m_FrmaeSprite;
    [SerializeField]
    private UISprite m_TitleBack;

    /// <summary>
    /// Awake sets this to a no-op, and ClickOK calls it without a null check, so callers must
    /// assign a delegate, not null.
    /// </summary>
    public System.Action ClickAction { get; set; }

    public UILabel TitleLabel
    {
        get
        {
            return m_TitleLabel;
        }
    }

    public UILabel OKButtonLael
    {
        get
        {
            return m_OKButtonLabel;
        }
    }

    public UILabel Msg
    {
        get
        {
            return m_Msg;
        }
    }

    public UILabel FrameMsg
    {
        get
        {
            return m_FrameMsg;
        }
    }

    public BoxCollider Col
    {
        get
        {
            return m_Col;
        }
    }

    public UISprite BackSprite
    {
        get
        {
            return m_BackSprite;
        }
    }

    public UISprite FrameSprite
    {
        get
        {
            return m_FrmaeSprite;
        }
    }
    public UISprite TitleBack
    {
        get
        {
            return m_TitleBack;
        }
    }

    public static OKWindowWithFrame Create(bool multipleOk = false)
    {
        // multipleOk is forwarded to CreateUi; nothing else is configured here, so texts and
        // modality are left to the caller.
        OKWindowWithFrame result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OKWindowWithFrame", multipleOk).GetComponent<OKWindowWithFrame>();

        return result;
    }



    protected override void Awake()
    {
        base.Awake();

        ClickAction = () => { };

        // フォーカスを「OK」ボタンにあてる
        List<GameObject> list = new List<GameObject>();
        // The label's parent is used as the button, so the label must sit directly under the
        // OKButton object.
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
    }

    /// <summary>
    /// 自身がアタッチされたオブジェクト以下の特定の名前のオブジェクトがクリックされた時点で
    /// 個々の操作
    /// </summary>
    /// <param name='component'>クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                {
                    ClickOK();
                }
                break;
        }
    }

    /// <summary>
    /// OKボタンを押すかBackKeyを押すと呼ばれるメソッド
    /// </summary>
    public override void OnBackKey()
    {
        ClickOK();
    }

    /// <summary>
    /// モーダルダイアログとする設定を行う。
    /// カメラ範囲を覆う大きさのColliderを設定
    /// カメラに映る位置にダイアログを設定
    /// </summary>
    public void SetModal()
    {
        //カメラを覆う大きさのColliderの設定。
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);

        //カメラに映る位置に設定。
        Vector3 pos = base.gameObject.transform.position;
        // Scaling by the world z scale converts the -600 offset into world units; with
        // lossyScale.z 0.002 the dialog ends at world z -1.2, and x and y are kept.
        pos.z = -600f * base.gameObject.transform.lossyScale.z;

        base.gameObject.transform.position = pos;
    }

    /// <summary>
    /// OKボタンを押した時の動作
    /// </summary>
    private void ClickOK()
    {
        // The action runs before Destroy, while the dialog's widgets still exist.
        ClickAction();
        Destroy(gameObject);
    }

    /// <summary>
    /// メッセージを設定する
    /// </summary>
    /// <param name="title">ウインドウのタイトル</param>
    /// <param name="msg">ウインドウのメッセージ</param>
    /// <param name="frameMsg">ウインドウのフレームに表示するメッセージ</param>
    public void SetMsg(string title, string msg, string frameMsg)
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
        m_FrameMsg.text = frameMsg;
    }
}
