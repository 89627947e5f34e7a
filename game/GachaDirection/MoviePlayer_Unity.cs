/*
 * Plays a movie from a prefab that carries a Unity VideoPlayer, loaded from Resources or, when
 * isExternalLoaded is set, through AssetBundleManager. Load instantiates the prefab and remembers
 * its path. Play, Stop and SetVolume act on that instance and do nothing before a successful load.
 * Update watches for the change from playing to not playing and raises OnPlayEnd. Unload, which
 * OnDestroy also runs, destroys the instance and releases an external asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using UnityEngine.Video;

/// <summary>
/// 動画再生するクラス
/// </summary>
namespace GachaDirection
{
    public class MoviePlayer_Unity : MoviePlayerBase
    {
        #region プロパティ
        /// <summary>
        /// 外部からロードしたか
        /// </summary>
        protected bool isExternalLoaded { get; set; }

        /// <summary>
        /// 動画のパス(Unloadで使う)
        /// </summary>
        private string moviePath { get; set; }

        /// <summary>
        /// mp4再生用のObject
        /// </summary>
        private VideoPlayer videoPlayer { get; set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// 再生中か
        /// </summary>
        public override bool isPlaying { get { return videoPlayer && videoPlayer.isPlaying; } }

        /// <summary>
        /// 前回が再生中か
        /// </summary>
        private bool prevPlaying { get; set; }
        #endregion

        #region ライフサイクル
        private void Update()
        {
            // Fires on the frame after playback stops for any reason, including Stop or Unload,
            // not only at the natural end.
            if (prevPlaying && !isPlaying)
            {
                if (OnPlayEnd != null)
                {
                    OnPlayEnd();
                }
            }

            prevPlaying = isPlaying;
        }

        private void OnDestroy()
        {
            Unload();
        }
        #endregion

        #region 処理
        /// <summary>
        /// 読み込み
        /// </summary>
        public override IEnumerator Load(System.Action<bool> dest, string path)
        {
            // Cleared first, so a failed load leaves no path for Unload to release.
            moviePath = null;

            // 実態取得のみのディスク読み込み
            GameObject videoPrefab = null;
            if (isExternalLoaded)
            {
                yield return AssetBundleManager.LoadResourceStart((error, asset) =>
                {
                    // Skips the result if this component was destroyed while the bundle was
                    // loading.
                    if (this && asset != null)
                    {
                        videoPrefab = (GameObject)asset;
                    }
                }, path, AssetBundleManager.UnloadTiming.AppQuit, AssetBundleManager.LOAD_PRIORITY.HIGH);
            }
            else
            {
                // With isExternalLoaded false, its default, the prefab comes synchronously from
                // Resources.
                videoPrefab = Resources.Load<GameObject>(path);
            }

            // インスタンス生成
            if (videoPrefab)
            {
                moviePath = path;
                videoPlayer = Instantiate(videoPrefab).GetComponent<VideoPlayer>();
            }

            // 読み込み終わったよというdest通知
            if (dest != null)
            {
                // The prefab converts to bool through Unity's null check: true when it was found,
                // false otherwise.
                dest(videoPrefab);
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        public override void Play()
        {
            if (videoPlayer)
            {
                videoPlayer.targetCamera = CanvasManager.instance.uiCamera;
                videoPlayer.Play();
            }
        }

        /// <summary>
        /// 再生を停止
        /// </summary>
        public override void Stop()
        {
            if (videoPlayer)
            {
                videoPlayer.Stop();
            }
        }

        /// <summary>
        /// 音量を設定
        /// </summary>
        public override void SetVolume(bool mute, float volume)
        {
            if (videoPlayer)
            {
                // Expects an AudioSource on the same object as the VideoPlayer; mute and volume
                // are set separately, so the volume is kept while muted.
                var audioSource = videoPlayer.GetComponent<AudioSource>();
                audioSource.mute = mute;
                audioSource.volume = volume;
            }
        }

        /// <summary>
        /// リソースを開放
        /// </summary>
        public override void Unload()
        {
            if (videoPlayer)
            {
                videoPlayer.Stop();
                Destroy(videoPlayer.gameObject);
            }

            // 外部から取得していてUnloadしていないなら開放
            if (isExternalLoaded && !string.IsNullOrEmpty(moviePath) && AssetBundleManager.inst)
            {
                AssetBundleManager.inst.removeResource(moviePath, true);
                // Clearing moviePath makes a second Unload, such as the one from OnDestroy, skip
                // the release.
                moviePath = null;
            }
        }
        #endregion
    }
}
