/*
 * Holds NetManager's Unity lifecycle. Awake registers the packet handlers, caches the camera
 * culling mask and the local player, and creates the shared AccountInfo. Update then runs every
 * frame: it reacts to lost-connection flags, drains and dispatches received packets, pings while
 * the socket is connected, and prunes expired info-request waits. Alongside these,
 * CheckOtherPlayerShowDamege decides whether another player's damage numbers are drawn,
 * SendDetectCheatLog wraps a client log line in an auth session, and EncodeResourceName
 * hex-encodes a file name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ExitGames.Client.Photon;
using System.IO;
using System.Net.Sockets;

using UnityEngine.Networking;
using System.Security.Cryptography.X509Certificates;



public partial class NetManager : MonoBehaviour {

    #region player damage text show check
    /// <summary>
    /// Returns false when channelFieldNo has no field row. In tower attack or on a WvW world,
    /// teammates and non-PVP players always show damage, and enemy PVP players show it only with
    /// IsDispPvAtkDamage. On other fields, non-PVP players, teammates and anyone on a PVE field
    /// show damage. Enemy PVP players there need IsDispPvAtkDamage together with either a running
    /// PvP or official PvP match or a PvP-and-PvE field.
    /// </summary>
    bool CheckOtherPlayerShowDamege(FieldPlayer fieldPlayer)
    {
        var field  = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
        if(field == null)
        {
            return false;
        }

        if(TowerAttackController.m_inst || GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            if(fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType || fieldPlayer.playerType != GameConstants.PlayerType.PVP)
            {
                return true;
            }

            if(fieldPlayer.teamType != PlayerController.inst.fieldPlayer.teamType && fieldPlayer.playerType == GameConstants.PlayerType.PVP)
            {
                if(SceneManager.inst.IsDispPvAtkDamage)
                {
                    return true;
                }
            }
        }
        else
        {
            if(fieldPlayer.playerType != GameConstants.PlayerType.PVP || field.field_rule == FieldVsRule.FVR_PVE || fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)
            {
                return true;
            }

            if((PvController.m_inst && PvController.m_inst.IsGameFighting()) || (OfficialPvController.m_inst && OfficialPvController.m_inst.IsGamePlaying()))
            {
                if(SceneManager.inst.IsDispPvAtkDamage)
                {
                    return true;
                }
            }

            if(field.field_rule == FieldVsRule.FVR_PVP_AND_PVE && SceneManager.inst.IsDispPvAtkDamage)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    void Awake()
    {  
        inst = this;
        // This must run before the first Update, because ExecuteReceivePacket looks every packet
        // type up in the dictionary it fills.
        InitializePacketMetaData();

        // 1.레이어 마스크를 얻어둠
        cameraCullingMask = ~( 1 <<AvabelLayerMask.inst.UGUI | 1 << AvabelLayerMask.inst.UI | 1 << AvabelLayerMask.inst.WORK | 1 << AvabelLayerMask.inst.PREVIEW 
            | 1<< AvabelLayerMask.inst.FULLSCREEN_UI | 1 << AvabelLayerMask.inst.OVERLAY_UI );

        // 밴 레벨 초기화
        banLv = 0;

        // 핑 
        pingSentLastTime = Time.time;
        lastOpcRemoveTime = Time.time;

        // playerCtrl stays null when no object named MyPlayer exists at Awake time.
        playerGameObject = GameObject.Find("MyPlayer");
        if ( playerGameObject != null )
        {
            playerCtrl = playerGameObject.GetComponent<PlayerController>();
        }

        accinfo = new AccountInfo();
        AccountInfo.inst = accinfo;
    }

    // Update is called once per frame
    void Update()
    {
        if (isLostConnectionInField)
        {
            StartReloginWithConfirmation();
        }

        if (isLostConnectionInLoginWorking)
        {
            StartConnectionLost();
        }

        // Receiving runs before SendPing in the same frame; both are skipped while the socket is
        // missing or not connected.
        if (socketWapper != null && socketWapper.Connected )
        {
            ExecuteReceivePacket();
        }

        if (socketWapper != null && socketWapper.Connected)
        {
            SendPing();
        }

        UpdateProgress();

        // Each frame, entries whose wait time has run out are dropped from the pending request
        // list and from both retry-wait lists.
        charaInfoRequestList.RemoveAll(item => item.isFinishWaitTime );
        opcInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime );
        mobInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime );

        CheckStartAsyncProcess();
    }

    /// <summary>
    /// Authenticates first only when not logged in. It then sends one comma-joined line of the
    /// title, platform, device model and language, and calls EndAuth in either case.
    /// </summary>
    public IEnumerator SendDetectCheatLog(string _title)
    {
        if (isLogin == false )
        {
            yield return StartAuth();
        }

        CommonApi.SendClientLog("cheatinfo," + _title + "," + Application.platform.ToString() + "," + SystemInfo.deviceModel.ToString() + "," + StringTable.languageType.ToString());

        EndAuth();
    }

    #region resource plugin crypto
    /// <summary>
    /// Only the file name part of the path is encoded. Each character becomes its low nibble in hex
    /// followed by the code shifted right by 4, so codes above 0xFF give more digits. A dash
    /// follows every second character except the last. Example: "ab" (0x61, 0x62) gives "1626", and
    /// "abc" gives "1626-36".
    /// </summary>
    public static string EncodeResourceName(string name)
    {
        string re = System.IO.Path.GetFileName(name);
        string enc = string.Empty;
        for (int i = 0; i < re.Length; i++)
        {
            int chr = Convert.ToInt32(re[i]);
            enc += (chr & 0x0F).ToString("X");
            enc += (chr >> 4).ToString("X");
            if (i % 2 == 1 && i != (re.Length - 1))
            {
                enc += "-";
            }
        }
        return enc;
    }
    #endregion
}
