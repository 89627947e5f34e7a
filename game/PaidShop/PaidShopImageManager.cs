/*
 * Loads shop images one at a time, either from a local cache or from the web, and shares each
 * texture among its requesters by counting references. RequestImage serves an already loaded
 * texture at once, joins a load in progress or already queued for the same path, or queues a new
 * request with banner and category images ahead of icons. Update starts the next queued load
 * whenever none is running and reports changes in the loading state. GetAcShopImg fetches, caches
 * and hands out the texture. CancelRequestImage lowers the count and destroys a loaded texture
 * once nobody holds it, and OnDestroy destroys every texture still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.Events;

namespace PaidShop
{

    public class PaidShopImageManager : MonoBehaviour
    {
        /// <summary>
        /// The placeholders take the web resource root, the language code and the directory plus
        /// image path, so an icon "a.png" resolves to the root followed by "web_res/new_acshop",
        /// the language code and "/IconImg/a.png".
        /// </summary>
        private readonly string WEB_RES_PATH_FORMAT = "{0}web_res/new_acshop{1}/{2}";
        private readonly string ICON_DIRECTORY = "IconImg/";
        private readonly string CATEGORY_DIRECTORY = "CategoryImg/";
        private readonly string BANNER_DIRECTORY = "BannerImg/";

        /// <summary>
        /// Carries the new value of isLoading each time it changes.
        /// </summary>
        [Serializable]
        public class LoadStateChangeEvent : UnityEvent<bool> { }

        LoadStateChangeEvent _onLoadStateChanged = new LoadStateChangeEvent();
        public virtual LoadStateChangeEvent onLoadStateChanged
        {
            get { return _onLoadStateChanged; }
        }

        /// <summary>
        /// Keyed by image path alone, holding only textures whose refCount stayed above zero when
        /// their load finished.
        /// </summary>
        CompactDictionary<string, PaidShopImageInfo> loadedImage { get; set; }
        /// <summary>
        /// Pending requests in load order; index 0 is started next.
        /// </summary>
        List<PaidShopImageInfo> reserveQueueList { get; set; }
        /// <summary>
        /// The request being loaded right now, or null when idle; at most one load runs at a time.
        /// </summary>
        PaidShopImageInfo loadingInfo { get; set; }

        public bool isLoading { get; private set; }

        void Awake()
        {
            loadedImage = new CompactDictionary<string, PaidShopImageInfo>();
            reserveQueueList = new List<PaidShopImageInfo>();
            isLoading = false;
        }

        /// <summary>
        /// Runs once per frame, so the state event fires at most once per frame and a start and
        /// finish within one frame may go unreported.
        /// </summary>
        void Update()
        {
            if (loadingInfo == null && reserveQueueList.Count > 0)
            {
                var imageInfo = reserveQueueList[0];
                reserveQueueList.RemoveAt(0);
                CommonUtilBase.StartCoroutine(this.GetAcShopImg(imageInfo, SceneManager.inst.UseImageLowQuality));
            }

            var loading = loadingInfo != null;
            if (isLoading != loading)
            {
                isLoading = loading;
                onLoadStateChanged.Invoke(isLoading);
            }
        }

        /// <summary>
        /// Only textures in loadedImage are destroyed here; a load still queued or running is not
        /// touched.
        /// </summary>
        void OnDestroy()
        {
            foreach (var imageInfo in loadedImage.Values)
            {
                if (imageInfo.texture)
                {
                    Destroy(imageInfo.texture);
                }
            }
        }

        /// <summary>
        /// Requests are matched by path only, so a later request with another type joins the
        /// existing one. For an empty path the callback gets null at once. A texture already loaded
        /// is passed back synchronously.
        /// </summary>
        public void RequestImage(UnityAction<Texture2D> resultAction, PaidShopImageInfo.ImageType type, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                resultAction.Invoke(null);
                return;
            }

            PaidShopImageInfo imageInfo = null;
            if (loadedImage.TryGetValue(path, out imageInfo))
            {
                resultAction.Invoke(imageInfo.texture);
                imageInfo.refCount += 1;
                return;
            }

            if (loadingInfo != null
             && loadingInfo.path == path)
            {
                loadingInfo.onLoadFinish.AddListener(resultAction);
                loadingInfo.refCount++;
                return;
            }

            imageInfo = reserveQueueList.Find((imageInfo1) =>
            {
                return imageInfo1.path == path;
            });
            if (imageInfo != null)
            {
                imageInfo.onLoadFinish.AddListener(resultAction);
                imageInfo.refCount += 1;
                return;
            }

            imageInfo = new PaidShopImageInfo();
            imageInfo.type = type;
            imageInfo.path = path;
            imageInfo.refCount = 1;
            imageInfo.onLoadFinish.AddListener(resultAction);
            // Banner and category requests both go before the first queued icon, so they keep
            // their order among themselves. For example, with [Banner A, Icon B, Icon C] queued,
            // Category D is inserted at index 1, giving [A, D, B, C].
            switch (imageInfo.type)
            {
                case PaidShopImageInfo.ImageType.Icon:
                    reserveQueueList.Add(imageInfo);
                    break;
                case PaidShopImageInfo.ImageType.Category:
                    var iNextCategory = -1;
                    for (int i = 0; i < reserveQueueList.Count; i++)
                    {
                        if (reserveQueueList[i].type == PaidShopImageInfo.ImageType.Icon)
                        {
                            iNextCategory = i;
                            break;
                        }
                    }
                    if (iNextCategory >= 0)
                    {
                        reserveQueueList.Insert(iNextCategory, imageInfo);
                    }
                    else
                    {
                        reserveQueueList.Add(imageInfo);
                    }
                    break;
                case PaidShopImageInfo.ImageType.Banner:
                    var iFirstIcon = -1;
                    for (int i = 0; i < reserveQueueList.Count; i++)
                    {
                        if (reserveQueueList[i].type == PaidShopImageInfo.ImageType.Icon)
                        {
                            iFirstIcon = i;
                            break;
                        }
                    }
                    if (iFirstIcon >= 0)
                    {
                        reserveQueueList.Insert(iFirstIcon, imageInfo);
                    }
                    else
                    {
                        reserveQueueList.Add(imageInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Each cancel should pair with an earlier request for the same path and callback, since it
        /// lowers the shared refCount by one.
        /// </summary>
        public void CancelRequestImage(UnityAction<Texture2D> cancelAction, PaidShopImageInfo.ImageType type, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // A running load cannot be stopped; its count is only lowered, and GetAcShopImg
            // destroys the texture on arrival if the count has reached zero.
            if (loadingInfo != null
                && loadingInfo.path == path)
            {
                loadingInfo.onLoadFinish.RemoveListener(cancelAction);
                loadingInfo.refCount--;
                return;
            }

            var loadInfo = reserveQueueList.Find((imageInfo) =>
            {
                return imageInfo.path == path;
            });
            if (loadInfo != null)
            {
                loadInfo.onLoadFinish.RemoveListener(cancelAction);
                loadInfo.refCount--;
                if (loadInfo.refCount < 1)
                {
                    reserveQueueList.Remove(loadInfo);
                }
                return;
            }

            PaidShopImageInfo imageInfo = null;
            // The last holder's cancel frees the texture and forgets the path, so a later request
            // loads it again.
            if (loadedImage.TryGetValue(path, out imageInfo))
            {
                imageInfo.refCount--;
                if (imageInfo.refCount < 1)
                {
                    loadedImage.Remove(path);
                    Destroy(imageInfo.texture);
                    imageInfo.texture = null;
                }
                return;
            }
        }

        IEnumerator GetAcShopImg(PaidShopImageInfo info, bool islow)
        {
            loadingInfo = info;

            // The "_low" suffix is added to the cache file name only; the web download always
            // fetches the full image.
            string lowFooter = islow ? "_low" : string.Empty;
            string imagePath = null;
            switch (info.type)
            {
                case PaidShopImageInfo.ImageType.Icon:
                    imagePath = ICON_DIRECTORY + info.path;
                    break;
                case PaidShopImageInfo.ImageType.Category:
                    imagePath = CATEGORY_DIRECTORY + info.path;
                    break;
                case PaidShopImageInfo.ImageType.Banner:
                    imagePath = BANNER_DIRECTORY + info.path;
                    break;
            }

            // A cache hit skips the download entirely.
            var texture = PaidShopUtil.LoadImage(PaidShopUtil.imageCacheRootPath + imagePath + lowFooter);
            if (!texture)
            {
                var webResUri = string.Format(WEB_RES_PATH_FORMAT, GameConstants.WebResURL, PaidShopUtil.LanguageEndCode, imagePath);
                string wwwError = null;
                yield return WWWUtil.LoadWWW((error, tex) =>
                {
                    wwwError = error;
                    texture = tex;
                },
                webResUri,
                new byte[1],
                new Dictionary<string, string> { { "Cache-Control", "no-cache" } },
                5f,
                2);

                // The component may have been destroyed during the download; the new texture is
                // then freed, and no listeners are called.
                if (!this)
                {
                    if (texture)
                    {
                        Destroy(texture);
                        texture = null;
                    }
                    yield break;
                }

                if (texture)
                {
                    if (islow)
                    {
                        // Halves each side, rounding up, so a 301x200 download becomes 151x100
                        // before it is cached under the "_low" name.
                        UIUtil.ResizeTexture(texture, Mathf.CeilToInt(texture.width * 0.5f), Mathf.CeilToInt(texture.height * 0.5f));
                    }
                    PaidShopUtil.SaveImage(texture, PaidShopUtil.imageCacheRootPath + imagePath + lowFooter);
                }
            }
            else
            {
                // Waits a frame on a cache hit, so callbacks are never raised in the same frame
                // the load began.
                yield return null;
            }

            // Cleared before the callbacks, so a callback that requests the same path gets a new
            // queued load instead of joining this one.
            loadingInfo = null;

            // Listeners get null when the load failed, and the failure is not stored, so a later
            // request tries again.
            info.onLoadFinish.Invoke(texture);
            info.onLoadFinish.RemoveAllListeners();

            // The texture is kept only while someone still holds it; if every requester cancelled
            // during the load, it is destroyed here.
            if (texture)
            {
                if (info.refCount > 0)
                {
                    info.texture = texture;
                    loadedImage[info.path] = info;
                }
                else
                {
                    Destroy(texture);
                    texture = null;
                }
            }
        }
    }

}
