/*
 * Plays an mp4 streamed from the resource server through a MediaPlayerCtrl that Awake places on
 * its own UI object in the movie layer. Load must finish before Play. Load resets two flags, the
 * player's ready and error events set them, and the coroutine waits on them. Play and Stop show or
 * hide a black background and a raw-image render target together, and Unload also drops the
 * texture. The player's end event is forwarded to OnPlayEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using PaidShop;
using UnityEngine.UI;
using GachaResult;

/// <summary>
/// 動画再生するクラス
/// </summary>
namespace GachaDirection
{
    public class MoviePlayer : MoviePlayerBase
    {
        #region プロパティ
        /// <summary>
        /// mp4再生用のObject
        /// </summary>
        private MediaPlayerCtrl videoPlayer { get; set; }
        /// <summary>
        /// リソース表示用UI
        /// </summary>
        private Image background { get; set; }
        /// <summary>
        /// リソース表示用UI
        /// </summary>
        private RawImage videoRender { get; set; }
        /// <summary>
        /// 読み込み完了したか
        /// </summary>
        private bool videoReady;
        /// <summary>
        /// 読み込みエラーが発生したか
        /// </summary>
        private bool videoError;
        /// <summary>
        /// 読み込み用のハンドラを登録済みか
        /// </summary>
        private bool loadHandlersAdded;
        #endregion

        #region プロパティ
        /// <summary>
        /// 再生中か
        /// </summary>
        public override bool isPlaying { get { return videoPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING; } }
        #endregion

        #region ライフサイクル
        private void Awake()
        {
            // The player object is separate from this component's GameObject, which is why
            // OnDestroy destroys it explicitly.
            GameObject go = UIUtil.CreateUI("UGUI/GachaDirection/VideoPlayerControl", CanvasManager.Layer.Movie);

            // mp4再生用のObjectを取得
            videoPlayer = go.GetComponent<MediaPlayerCtrl>();

            // ダウンロードキャッシュパスを設定
            var cachePath = PaidShopUtil.imageCacheRootPath;
            // Drops the last character of the cache root path before giving it to the player; an
            // empty root would make Substring throw.
            videoPlayer.saveFileRoot = cachePath.Substring(0, cachePath.Length - 1);

            // OnPlayEnd is read when playback ends, so a handler assigned after Awake is still
            // called.
            videoPlayer.OnEnd += () =>
                {
                    if (OnPlayEnd != null)
                    {
                        OnPlayEnd();
                    }
                };

            // リソース表示用UIを取得
            videoRender = go.GetComponentInChildren<RawImage>();
            // The render target and background start hidden; only Play turns them on.
            videoRender.enabled = false;

            // 黒塗り背景を取得
            background = go.GetComponentInChildren<Image>();
            background.enabled = false;
        }

        private void OnDestroy()
        {
            if (videoRender)
            {
                // テクスチャの参照が残っていると生成したリソースが破棄されないので
                // 先にクリアしておく
                videoRender.texture = null;
            }

            if (videoPlayer)
            {
                videoPlayer.Stop();
                Object.Destroy(videoPlayer.gameObject);
            }
        }
        #endregion

        #region 処理
        /// <summary>
        /// 読み込み
        /// </summary>
        public override IEnumerator Load(System.Action<bool> dest, string path)
        {
            videoReady = false;
            videoError = false;
            videoPlayer.Load(ServerInfo.currentServerInfo.ResourceServerUrl + path + ".mp4");

            // Handlers are added on the first Load only, so repeated loads reuse the same two
            // lambdas instead of stacking duplicates.
            if (!loadHandlersAdded)
            {
                loadHandlersAdded = true;
                videoPlayer.OnReady += () =>
                {
                    videoReady = true;
                };
                videoPlayer.OnVideoError += (error1, error2) =>
                {
                    videoError = true;
                };
            }


            // Suspends until the ready or error event has fired for this load; if neither fires,
            // the coroutine stays suspended.
            yield return new WaitUntil(() => videoReady || videoError);

            // 読み込み終わったよというdest通知
            if (dest != null)
            {
                // Passes true on a successful load and false when only the error event fired.
                dest(videoReady);
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        public override void Play()
        {
            // 黒塗り背景を表示
            background.enabled = true;

            // ここまでしないと表示されない
            videoRender.texture = Texture2D.blackTexture;
            videoRender.enabled = true;
            videoPlayer.Play();
        }

        /// <summary>
        /// 再生を停止
        /// </summary>
        public override void Stop()
        {
            videoPlayer.Stop();
            videoRender.enabled = false;

            // 黒塗り背景を非表示
            background.enabled = false;
        }

        /// <summary>
        /// リソースを開放
        /// </summary>
        public override void Unload()
        {
            videoPlayer.UnLoad();

            // Clearing the texture here matches OnDestroy, so the render target keeps no reference
            // to the released video.
            videoRender.texture = null;
            videoRender.enabled = false;

            // 黒塗り背景を非表示
            background.enabled = false;
        }

        /// <summary>
        /// 音量を設定
        /// </summary>
        public override void SetVolume(bool mute, float volume)
        {
            // Mute overrides volume: SetVolume(true, 0.8f) sends 0, and SetVolume(false, 0.8f)
            // sends 0.8.
            videoPlayer.SetVolume(mute ? 0 : volume);
        }
        #endregion
    }
}
