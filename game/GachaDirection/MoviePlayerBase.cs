/*
 * Defines the common playback contract for gacha movies and picks a concrete player at runtime.
 * Callers run Load as a coroutine, then use Play, Stop, SetVolume and Unload. OnPlayEnd is raised
 * by the subclass when playback finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GachaDirection
{
    /// <summary>
    /// 動画再生用のベースクラス
    /// </summary>
    public abstract class MoviePlayerBase : MonoBehaviour
    {
        #region プロパティ
        /// <summary>
        /// 再生中か
        /// </summary>
        public abstract bool isPlaying { get; }
        #endregion

        #region フィールド
        /// <summary>
        /// 再生終了時のイベント
        /// </summary>
        public System.Action OnPlayEnd;
        #endregion

        #region メソッド
        /// <summary>
        /// 動画再生用のオブジェクトを生成
        /// </summary>
        public static MoviePlayerBase Create(bool isExternal = true)
        {
            // The new GameObject hosts the player component, so destroying it runs that
            // component's OnDestroy cleanup.
            var go = new GameObject("MoviePlayer");

            MoviePlayerBase player = null;

            // Only an external request on Android gets the MediaPlayerCtrl-based MoviePlayer;
            // every other case, including Android with isExternal false, gets MoviePlayer_Unity.
            if (isExternal && Application.platform == RuntimePlatform.Android)
            {
                player = go.AddComponent<MoviePlayer>();
            }
            else
            {
                player = go.AddComponent<MoviePlayer_Unity>();
            }

            return player;
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        public abstract IEnumerator Load(System.Action<bool> dest, string path);

        /// <summary>
        /// 再生
        /// </summary>
        public abstract void Play();

        /// <summary>
        /// 再生を停止
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// リソースを開放
        /// </summary>
        public abstract void Unload();

        /// <summary>
        /// 音量を設定
        /// </summary>
        public abstract void SetVolume(bool mute, float volume);
        #endregion
    }
}
