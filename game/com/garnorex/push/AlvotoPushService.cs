/*
 * Attaches a push component to a new GameObject and drives its login: the base initialize call
 * gets the server, user ID, language and a fixed platform value. The coroutine then checks the
 * base class's init flag every frame and calls Login once it is set. isInit and
 * firebaseDeviceToken only expose fields that the base class fills.
 */
using System.Collections;
using UnityEngine;

namespace com.garnorex.push
{
    /// <summary>
    /// PUSH通知のサービスクラス
    /// </summary>
    public class AlvotoPushService : alvotoPushSDK
    {
        static int platformID            { get { return 2; } }

        public virtual bool   isInit     { get { return m_Init; } }
        public virtual string firebaseDeviceToken { get { return m_Token; } }

        /// <summary>
        /// サービスの作成
        /// </summary>
        public static AlvotoPushService Create()
        {
            var service = new GameObject("AlvotoPushService");

            var alvotoPush = service.AddComponent<AlvotoPushService>();

            return alvotoPush;
        }

        protected virtual bool  isDebugMode { get { return false; } }

        /// <summary>
        /// ログイン時に初期化
        /// </summary>
        /// <param name="garnorexID"></param>
        /// <returns></returns>
        public virtual IEnumerator LoginWithInitialize(int serverID, int languageID, string garnorexID)
        {
            // The same isDebugMode value fills both debug arguments, so overriding it switches
            // both at once.
            initialize(serverID, garnorexID, languageID, platformID, isDebugMode, isDebugMode);

            // Checked once per frame, so Login only runs after m_Init has become true and never
            // runs before initialization.
            yield return new WaitUntil(() => isInit);

            Login();
        }

        /// <summary>
        /// Firebaseからメッセージ受信
        /// </summary>
        public void onMessageReceived(string _message)
        { }

        /// <summary>
        /// Firebase Tokenの更新
        /// </summary>
        public void onTokenRefresh(string _token)
        { }

        public void SetGarnorexPushServerURL(string _serverURL)
        {
        }
    }
}
