/*
 * Sends a request packet to the game server as a coroutine and waits until a response of the
 * expected type passes an optional filter. If the reply doesn't come in time, a yes/no dialog asks
 * whether to keep waiting; keeping on resends the request with a longer limit and shows a cancel
 * dialog. Giving up or cancelling delivers a default-constructed response to the success callback
 * and then runs the cancel callback, so callers always get a value on those paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    public enum ReturnType
    {
        Return = 0,
        Revive,
        ReviveItem,
        Retry,
    }

    /// <summary>
    /// Serializable so Unity can store and show this struct's flags on serialized fields.
    /// </summary>
    [Serializable]
    public struct MapSpecialState
    {
        public bool show_staff_hitpoint; // スタッフの現HP表示フラグ
        public bool force_send_self_collision; // 当たり判定データの強制送信

        public static readonly MapSpecialState NONE = new MapSpecialState();
    }

    private enum CharaInfoPlayerType
    {
        Unknown = 0,                // 不明
        Opc,                        // OPCモブ
        Mob,                        // 非オーダー(PT)モブ
    }

    private enum ChannelLoginState
    {
        OK,
        RETURN,
        RAND
    }

    private enum ReloginState
    {
        Observe = 0,            // 切断処理放置
        Off = Observe,
        WaitInput = 1,          // 再ログイン問い合わせダイアログ表示中
        Relogining = 2,         // 再ログイン処理中
    }

    /// <summary>
    /// Must be run as a coroutine; it returns once a matching reply arrives, the player gives up,
    /// or the socket is gone.
    /// </summary>
    public IEnumerator SendRequestPacket<T>(RequestPacket requestPaket, Action<T> successDest, Action cancelDest, Predicate<T> match = null, float? waitTime = null, float? waitAddTime = null) where T : ResponsePacket
    {
        // Null callbacks and filter become no-ops or accept-all, so later calls need no null
        // checks.
        if (successDest == null)
        {
            successDest = (res) => { };
        }

        if (cancelDest == null)
        {
            cancelDest = () => { };
        }

        if (match == null)
        {
            match = (T packet) => { return true; };
        }

        // Both times default to 15 seconds, so with defaults the deadlines run 15, 30, 45 seconds
        // and so on after each resend.
        var limitTime = waitTime == null ? packetExchangeWaitToDialog : (float)waitTime;
        var waitAddedTime = waitAddTime == null ? packetExchangeAddWaitTime : (float)waitAddTime;

        if (requestPaket != null)
        {
            bool isTraped = false;
            // Only a reply that passes the filter sets isTraped and reaches successDest; others
            // are ignored and waiting continues.
            PacketRecieveHandler handler = new PacketRecieveHandler((PacketType type, ResponsePacket res) =>
            {
                if (res is T && match((T)res))
                {
                    isTraped = true;
                    successDest((T)res);
                }
            });


            bool isCancel = false;
            YesNoExec yesNoExec = null;
            OkWindowExec okCancelExec = null;
            while (!isTraped)
            {
                if (socketWapper != null)
                {
                    // The deadline is computed fresh each pass from the current time plus the
                    // accumulated limitTime.
                    float waitLimitTime = Time.time + limitTime;

                    // The handler is attached only during this wait and detached right after, so
                    // replies arriving between passes are not seen.
                    packetRecieveEvent += handler;
                    SendPacket(requestPaket, true);

                    yield return new WaitUntil(
                        () => isTraped || (Time.time > waitLimitTime) || isCancel);

                    packetRecieveEvent -= handler;

                    // Any dialog left open from the last pass is removed once the wait ends,
                    // whatever ended it.
                    if (okCancelExec)
                    {
                        GameObject.DestroyImmediate(okCancelExec.gameObject);
                    }

                    if (yesNoExec)
                    {
                        GameObject.DestroyImmediate(yesNoExec.gameObject);
                    }

                    if (!isTraped)
                    {
                        if (isCancel)
                        {
                            isTraped = true;
                            // On cancel the caller receives an empty T before cancelDest runs, in
                            // that order.
                            successDest(Activator.CreateInstance<T>());
                            cancelDest();
                        }
                        else
                        {
                            // Stays null until the player answers, which is what the next wait
                            // checks.
                            bool? isAddWait = null;
                            yesNoExec = YesNoExec.Create((res) => { isAddWait = res; }, StringTable.GetStringTable(StringTable.TableData.MsgConnectTimeoutTitle),
                                StringTable.GetStringTable(StringTable.TableData.MsgConnectTimeoutDesc));
                            yesNoExec.transform.SetLocalPosZ(-599.0f);
                            if (ConnectingDialogBase.Inst != null)
                            {
                                ConnectingDialogBase.Inst.transform.SetLocalPosY(225.0f);
                            }

                            yield return new WaitUntil(() => isAddWait != null);
                            if (isAddWait == false)
                            {
                                isTraped = true;
                                successDest(Activator.CreateInstance<T>());
                                cancelDest();
                            }
                            else
                            {
                                // Each extension adds waitAddedTime, so a 15-second extension
                                // turns a 15-second limit into 30.
                                limitTime += waitAddedTime;
                                okCancelExec = OkWindowExec.Create((res) => { isCancel = true; }, StringTable.GetStringTable(StringTable.TableData.TitleConnectingCancel),
                                    StringTable.GetStringTable(StringTable.TableData.MsgConnectingCancel));
                                okCancelExec.transform.SetLocalPosZ(-599.0f);
                                okCancelExec.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.AdButton));

                                if (isTraped)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a socket the coroutine stops with neither callback run.
                    yield break;
                }
            }
        }
    }

}
