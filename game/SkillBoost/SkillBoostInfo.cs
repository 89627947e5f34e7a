/*
 * Keeps the client-side skill boost state, which runs none, boost, cool time and back to none,
 * from the state and times the server sends. SetSkillBoostInfo stores the server's state,
 * remaining times, full durations and boosted skill numbers, stamps the local time so the getters
 * count down from it, and builds a boost buff list for each boosted skill. The update delegate is
 * swapped on every state change so that, when its owner invokes it repeatedly, it checks only the
 * current state's timer and moves boost to cool time and cool time to none locally when that timer
 * runs out. Each state change raises the matching change event, and CheckBuffEnable and
 * CheckSkillBoostTarget answer lookups on the stored skills.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SkillBoost
{
    //========================================================================
    // スキルブースト情報管理クラス
    //========================================================================
    public class SkillBoostInfo
    {
        //========================================================================
        // プライベート変数
        //========================================================================
        private float boostTime;
        /// <summary>
        /// coolTime here and boostTime above are the full durations from the server's CoolTime and
        /// EnableTime; the ratio and start-time getters use them.
        /// </summary>
        private float coolTime;
        /// <summary>
        /// Local Time.time at which the remaining times below were taken; every countdown subtracts
        /// the time elapsed since then.
        /// </summary>
        private float startTime;
        private float boostLimitTime;
        /// <summary>
        /// Remaining cool time at startTime; while boosting it stands for the cool time that
        /// follows the boost, counted from the boost's end.
        /// </summary>
        private float coolLimitTime;
        /// <summary>
        /// Boosted skill numbers from the server; null until SetSkillBoostInfo runs and again after
        /// a reset, so CheckSkillBoostTarget needs a stored list.
        /// </summary>
        private List<int> boostSkillIDList;
        /// <summary>
        /// One entry per boosted skill whose buff list holds a boost effect type; CheckBuffEnable
        /// searches it.
        /// </summary>
        private List<skillBoostBuffList> boostSkillBuffList;

        //========================================================================
        // 初期生成
        //========================================================================
        public SkillBoostInfo()
        {
            // 初期化
            state = SKILLBOOST_STATE.SKILLBOOST_NONE;
            startTime = 0.0f;
            boostLimitTime = 0.0f;
            coolLimitTime = 0.0f;
            boostSkillIDList = null;
            boostSkillBuffList = new List<skillBoostBuffList>();
            // The three events get empty handlers before SetUpdate runs, because SetUpdate invokes
            // one of them and invoking a null delegate throws NullReferenceException.
            changeBoostStateAction = () => { };
            changeCoolTimeStateAction = () => { };
            changeNoneStateAction = () => { };
            SetUpdate(SKILLBOOST_STATE.SKILLBOOST_NONE);
        }

        //========================================================================
        // パブリック変数
        //========================================================================
        public SKILLBOOST_STATE state
        { get; protected set; }
        /// <summary>
        /// Per-state tick chosen by SetUpdate; in the none state it does nothing.
        /// </summary>
        public Action update
        { get; protected set; }
        public bool isSkillBoost
        {
            get { return state == SKILLBOOST_STATE.SKILLBOOST_BOOST; }
        }
        public bool isCoolTime
        {
            get { return state == SKILLBOOST_STATE.SKILLBOOST_COOLTIME; }
        }
        public bool isNone
        {
            get { return state == SKILLBOOST_STATE.SKILLBOOST_NONE; }
        }
        //========================================================================
        // デリゲート
        //========================================================================
        public event Action changeBoostStateAction;
        public event Action changeCoolTimeStateAction;
        public event Action changeNoneStateAction;

        //========================================================================
        // サーバー側にもほとんど同じ処理があるためサーバー側に主権を置く計算を行ったものを格納する
        //========================================================================
        public void SetSkillBoostInfo(SkillBoostInfoResponsePacket info)
        {
            // 状態が前回更新した時と違う場合は、状態を変え更新処理も更新する
            if(state != info.SkillBoostState)
            {
                // A state change from the server swaps update and raises that state's event before
                // the timings below are stored, so handlers see the previous values; an unchanged
                // state raises nothing.
                state = info.SkillBoostState;
                SetUpdate(info.SkillBoostState);
            }

            // 各種値を入れる
            startTime = Time.time;
            // Every sync restarts the local countdown, so the server's remaining times now count
            // from this moment.
            boostLimitTime = info.RemainingEnableTime;
            coolLimitTime = info.RemainingCoolTime;
            boostSkillIDList = info.SkillNoList;
            if(boostSkillBuffList.Count > 0)
            {
                boostSkillBuffList.Clear();
            }
            // Rebuilt from the new skill numbers; skills whose buffs have no boost effect type are
            // dropped.
            boostSkillBuffList = GetBuffList(info.SkillNoList);
            boostTime = info.EnableTime;
            coolTime = info.CoolTime;
        }

        //========================================================================
        // 情報の初期化
        //========================================================================
        public void ResetSkillBoostInfo()
        {
            // スキルブースト情報を初期化
            state = SKILLBOOST_STATE.SKILLBOOST_NONE;
            startTime = 0.0f;
            boostLimitTime = 0.0f;
            coolLimitTime = 0.0f;
            boostSkillIDList = null;
            boostSkillBuffList = new List<skillBoostBuffList>();
            // Assigning the events replaces every subscriber, so handlers added before a reset are
            // no longer called, including for the none event SetUpdate raises next.
            changeBoostStateAction = () => { };
            changeCoolTimeStateAction = () => { };
            changeNoneStateAction = () => { };
            SetUpdate(SKILLBOOST_STATE.SKILLBOOST_NONE);
        }

        //========================================================================
        // スキルブーストで効果があるスキルのバフリストを作成
        //========================================================================
        private List<skillBoostBuffList> GetBuffList(List<int> boostSkillList)
        {
            // 初期化
            List<skillBoostBuffList> boostBuffList = new List<skillBoostBuffList>();

            //選択されているスキルIDからスキルブースト時のバフリストを取得する
            for (int i = 0; i < boostSkillList.Count; ++i)
            {
                // スキルブーストのバフを取得する
                int skillBoostBuffFlag = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(boostSkillList[i]).skillboost_buff_id;
                // Each skill number is looked up in the skill item table for its boost buff id,
                // and that id is then looked up in the buff table.
                BuffExElementList buffDataList = GlobalResources.GLOBAL_RESOURCES.buffExData.find(skillBoostBuffFlag);
                // Kept only when CheckBuffEffect finds a boost effect type; the kept entries
                // follow the order of the skill number list.
                if (CheckBuffEffect(buffDataList))
                {
                    skillBoostBuffList addBoostBuffList = new skillBoostBuffList();
                    addBoostBuffList.skillNo = boostSkillList[i];
                    addBoostBuffList.buffList = buffDataList;
                    boostBuffList.Add(addBoostBuffList);
                }
            }
            return boostBuffList;
        }

        //========================================================================
        // スキルブースト中に使われる可能性があるバフと一致したバフであるかをチェック。
        //========================================================================
        private bool CheckBuffEffect(BuffExElementList buffList)
        {
            // Returns true at the first entry whose effect type is one of the three boost types;
            // an empty list gives false.
            for (int x = 0; x < buffList.list.Count; x++)
            {
                switch ((BuffExElement.BuffExEffectType)buffList.list[x].effect_type)
                {
                    // スキルブーストのタイプの場合はブーストバフとして処理する
                    case BuffExElement.BuffExEffectType.SKILLBOOST_CATTLEYA:
                    case BuffExElement.BuffExEffectType.SKILLBOOST_CORDY:
                    case BuffExElement.BuffExEffectType.SKILLBOOST_DIANTHUS:
                        return true;
                }
            }
            return false;
        }

        //========================================================================
        // 指定したスキルのスキルブーストのバフのうち指定したタイプのバフと一致するか
        //
        // dst				結果取得用デリゲート
        // skillNo			一致確認を行うスキルのナンバー
        // checkBuffType	一致したバフを取得するためのバフタイプ
        //========================================================================
        public bool CheckBuffEnable(Action<BuffExElement> dst, int skillNo, BuffExElement.BuffExEffectType checkBuffType)
        {
            // 初期化
            if (dst == null)
            {
                // A null dst becomes a no-op so the lookup still returns its answer.
                dst = res => { };
            }

            // 取得可能ならバフ資料確認
            skillBoostBuffList baseBuffList = boostSkillBuffList.Find(check => check.skillNo == skillNo);
            // A skill missing from the boost buff list returns false without calling dst.
            if (baseBuffList == null)
            {
                return false;
            }

            // Takes the first buff whose effect_type byte equals checkBuffType, and dst receives
            // it, or null when none matches. Example: buffs of types CORDY and another type, asked
            // for CORDY, give the CORDY buff and true.
            BuffExElement result = baseBuffList.buffList.list.Find(check => check.effect_type == (byte)checkBuffType);
            dst(result);
            return result != null;
        }

        //========================================================================
        // 指定したスキルのスキルブーストのバフのうち指定したタイプのバフと一致するか(複数版)
        //
        // dst				結果取得用デリゲート
        // skillNo			一致確認を行うスキルのナンバー
        // checkBuffType	一致したバフを取得するためのバフタイプ
        //========================================================================
        public bool CheckBuffEnable(Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType)
        {
            // 初期化
            if (dst == null)
            {
                dst = res => { };
            }

            // 取得可能ならバフ資料確認
            skillBoostBuffList baseBuffList = boostSkillBuffList.Find(check => check.skillNo == skillNo);
            if (baseBuffList == null)
            {
                return false;
            }

            // Keeps every buff whose effect type is any of checkBuffType; with no types given, the
            // list is empty and the result false.
            List<BuffExElement> result = baseBuffList.buffList.list.FindAll(check =>
            {
                for (int i = 0; i < checkBuffType.Length; ++i)
                {
                    if (check.effect_type == (byte)checkBuffType[i])
                    {
                        return true;
                    }
                }
                return false;
            });
            // Once the skill is found, dst is called even with an empty list.
            dst(result);
            return result.Count > 0;
        }

        //========================================================================
        // スキルブースト開始時間
        //========================================================================
        public float GetStartTime()
        {
            return startTime;
        }

        //========================================================================
        // スキルブーストの制限時間
        //========================================================================
        public float GetBoostLimitTime()
        {
            // Remaining boost seconds, negative once the boost has run out. Example:
            // boostLimitTime 10 stored at startTime 100 gives 6 at Time.time 104.
            return boostLimitTime - (Time.time - startTime);
        }

        //========================================================================
        // スキルブースト制限時間の割合
        //========================================================================
        public float GetBoostLimitRatio()
        {
            // Remaining over full boost time, so 6 of 20 gives 0.3; a boostTime of 0 yields
            // infinity or NaN, since float division does not throw.
            return GetBoostLimitTime() / boostTime;
        }

        //========================================================================
        // スキルブースト開始時間
        //========================================================================
        public float GetBoostStartTime()
        {
            // Local time the boost began, found by subtracting the part already used before the
            // sync. Example: boostTime 20, boostLimitTime 10 and startTime 100 give 90.
            return (startTime - (boostTime - boostLimitTime));
        }

        //========================================================================
        // スキルブーストクールタイムの制限時間
        //========================================================================
        public float GetCoolLimitTime()
        {
            // Same countdown as the boost one, measured against coolLimitTime.
            return coolLimitTime - (Time.time - startTime);
        }

        //========================================================================
        // スキルブーストクールタイム時間割合
        //========================================================================
        public float GetCoolLimitTimeRatio()
        {
            return GetCoolLimitTime() / coolTime;
        }

        //========================================================================
        // スキルブーストのクールタイムが開始された時間
        //========================================================================
        public float GetCoolStartTime()
        {
            // Example: coolTime 30, coolLimitTime 12 and startTime 200 give 182.
            return (startTime - (coolTime - coolLimitTime));
        }

        //========================================================================
        // スキルブーストのクールタイムが終了する時間
        //========================================================================
        public float GetCoolEndTime()
        {
            // With coolLimitTime 12 and startTime 200, the cool time ends at 212.
            return startTime + coolLimitTime;
        }

        //========================================================================
        // 現在のスキルブースト状態からスキルブースト状態更新処理を何度もしないように更新処理をセットする
        //========================================================================
        private void SetUpdate(SKILLBOOST_STATE state)
        {
            // Only the three named states are handled; any other value leaves update unchanged and
            // raises no event.
            switch (state)
            {
                case SKILLBOOST_STATE.SKILLBOOST_NONE:
                    // None needs no timer; within this class, only the next SetSkillBoostInfo
                    // moves it out of none.
                    update = () => { };
                    changeNoneStateAction();
                    break;
                case SKILLBOOST_STATE.SKILLBOOST_BOOST:
                    update = BoostUpdate;
                    changeBoostStateAction();
                    break;
                case SKILLBOOST_STATE.SKILLBOOST_COOLTIME:
                    update = CoolUpdate;
                    changeCoolTimeStateAction();
                    break;
            }
        }

        //========================================================================
        // ブースト状態が終了時にクールタイム状態に更新する更新処理
        //========================================================================
        private void BoostUpdate()
        {
            // Does nothing while boost time remains; at zero or below it moves to cool time.
            float limitTime = GetBoostLimitTime();
            if (limitTime > 0.0f)
            {
                return;
            }

            state = SKILLBOOST_STATE.SKILLBOOST_COOLTIME;
            // limitTime is zero or negative here, so the lateness of this tick is taken off the
            // cool time. Example: limitTime -0.05 turns 30 into 29.95.
            coolLimitTime += limitTime;
            // Restarting the clock makes GetCoolLimitTime count from the boost's end.
            startTime = Time.time;
            SetUpdate(SKILLBOOST_STATE.SKILLBOOST_COOLTIME);
        }

        //========================================================================
        // クールタイム状態が終了時にスキルブーストが使用出来る状態に更新する更新処理
        //========================================================================
        private void CoolUpdate()
        {
            float limitTime = GetCoolLimitTime();
            if (limitTime > 0.0f)
            {
                return;
            }
            // Moves to none once cool time has run out; state is set before SetUpdate so handlers
            // see the new state.
            state = SKILLBOOST_STATE.SKILLBOOST_NONE;
            SetUpdate(SKILLBOOST_STATE.SKILLBOOST_NONE);
        }

        //========================================================================
        // スキルブーストの対象かどうか
        //========================================================================
        public bool CheckSkillBoostTarget(int checkSkillID)
        {
            // Needs boostSkillIDList set by SetSkillBoostInfo; Contains matches skill numbers
            // exactly.
            return boostSkillIDList.Contains(checkSkillID);
        }

        //========================================================================
        // スキルブースト中に有効なバフを格納するクラス(複数格納することを考慮してるので一応リスト型で)
        //========================================================================
        private class skillBoostBuffList
        {
            /// <summary>
            /// List.Find returns the first entry for a skill number, so a number repeated in the
            /// server list uses only its first entry.
            /// </summary>
            public int skillNo
            { get; set; }

            public BuffExElementList buffList
            { get; set; }
        }
    }
}
