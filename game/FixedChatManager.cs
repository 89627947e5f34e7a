/*
 * Rate-limits fixed-message posts. Remark sends through CommonApi.ChatSay and then blocks further
 * remarks for remarkInterval seconds. Update must be called regularly to re-enable posting once
 * Time.time passes the deadline. Each real change of the flag fires onRemarkChanged.
 */
using UnityEngine;
using UnityEngine.Events;

public class FixedChatManager
{
    /// <summary>
    /// 定型文を送信できるまでの時間　連投制御用
    /// </summary>
    private const float remarkInterval = 5f;

    /// <summary>
    /// Time.time deadline after which Update sets remarkEnable back to true.
    /// </summary>
    private float remarkEnableTime;

    /// <summary>
    /// 定型文の連投制御フラグ - true:定型文を登録できる / false：定型文を登録できない
    /// </summary>
    private bool _remarkEnable = true;

    //--- プロパティ

    public bool remarkEnable
    {
        get
        {
            return this._remarkEnable;
        }
        set
        {
            // Fires onRemarkChanged only on a real change, so repeated assignments of the same
            // value notify nobody.
            if (this._remarkEnable != value)
            {
                this._remarkEnable = value;
                this.onRemarkChanged.Invoke(value);
            }
        }
    }

    //--- メソッド

    public void Update()
    {
        if (this.remarkEnable) return;
        // Example: Remark at 10.0 sets the deadline to 15.0, and the first Update after 15.0
        // re-enables posting.
        this.remarkEnable = this.remarkEnableTime < Time.time;
    }

    // 呟く
    public void Remark(string text, int stampId)
    {
        if (!this.remarkEnable)
        {
            return;
        }

        var chatType = GameSystem.inst.chatDatas.remarkType;
        // The listed types are replaced with SAY; every other type is sent unchanged.
        switch (chatType)
        {
            // 選択不可なので常時入力になるようにする
            case ChatType.NOT_USE:
            case ChatType.WHIS:
            case ChatType.GAME_MASTER:
            case ChatType.LINE:
            case ChatType.TWITTER:
            case ChatType.WVWTEAMAll:
                chatType = ChatType.SAY;
                break;
        }
        CommonApi.ChatSay(chatType, text, stampId);

        this.ResetRemarkEnabledStartTime();
    }

    public void ResetRemarkEnabledStartTime()
    {
        // Public so callers can start the cooldown without sending a remark.
        this.remarkEnableTime = Time.time + remarkInterval;
        this.remarkEnable = false;
    }

    //--- 内部クラス、定義

    public class EnableChangeEvent : UnityEvent<bool> { }

    public virtual EnableChangeEvent onRemarkChanged
    {
        get { return this._onRemarkChanged; }
    }

    //--- フィールド

    private EnableChangeEvent _onRemarkChanged = new EnableChangeEvent();
}
