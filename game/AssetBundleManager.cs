using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
#if UNITY_5_3 || UNITY_5_4 || UNITY_5_5 || UNITY_5_6 || UNITY_5_7 || UNITY_5_8 || UNITY_5_9 || UNITY_6
using UnityEngine.SceneManagement;
#endif
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Globalization;
using Debug = UnityEngine.Debug;

public class AssetBundleManager : MonoBehaviour
{
    public enum UnloadTiming
    {
        FewSecondsLater,
        SceneLoad,
        AppQuit,
    }

	//異なるバンドルを同時ロードは、fgCurWWWSMaxの数に制限する
	static readonly int fgCurWWWSMax = 2;
	//すべてのフィールドマップをロードしないことを予想して余分にバックグラウンドでダウンロードできるようポッシブル
	static readonly int bgCurWWWSMax = 1;


    private const string ready_asset_path = "data/ready";


    private static AssetBundleManager m_inst;

    private struct AssetBundleInfo
    {
        public int ver;
        public uint crc;
        public AssetBundleInfo(int ver, uint crc)
        {
            this.ver = ver;
            this.crc = crc;
        }
    }

    private string revisionListPath;
    private string baseUrl;
    private string commonBundleResouceUrl;
    private Dictionary<string, AssetBundleInfo> versionTable = new Dictionary<string, AssetBundleInfo>();
    private Dictionary<string, AssetBundleInfo> internalVersionTable = new Dictionary<string, AssetBundleInfo>();
    private List<AssetBundle> commonBundleS = new List<AssetBundle>();
    private List<string> curWWWS = new List<string>();
    /// <summary>
    /// 入手優先度が高い（フィールドマップのため）
    /// </summary>
	private List<string> fgCurWWWS = new List<string>();
    /// <summary>
    /// 入手優先度が低い（すべてのフィールドマップをロードしないことを予想して余分にバックグラウンドでダウンロードできるようポッシブル）
    /// </summary> 
	private List<string> bgCurWWWS = new List<string>();

    public bool duringLoad = false;
    private bool isLoadingMapResource = false;
    private List<KeyValuePair<string, AssetBundle>> bundleTableFewSeconds = new List<KeyValuePair<string, AssetBundle>>();
    private AssetBundle cacheSceneMap = null;
    private Dictionary<string, AssetBundle> bundleTableAppQuit = new Dictionary<string, AssetBundle>();
    private List<WWW> progress_wwwS = new List<WWW>();
    private const int assetCacheCount = 30;
    private string cacheSceneMapPath = string.Empty;

    //--usermodel.csにてDLしたリソースのテクスチャを各々使いまわすマップ
    public Dictionary<string, Texture> CommonTextureData = new Dictionary<string, Texture>();

    public static bool loadFromServerInEditor = false;

    private static bool isVersion420
    {
        get
        {
            float _edition = GetUnityVersion();
            if (state_version420 < 0)
            {
                if (_edition == 4.2f)
                {
                    state_version420 = 1;
                }
                else if (4.3f <= _edition)
                {
                    state_version420 = 2;
                }
                else
                {
                    state_version420 = 0;
                }
            }
            return 0 < state_version420; ;
        }
    }

    public List<string> __curWWWS 
    {
        get { return curWWWS; }
    }

    /// <summary>The asset bundles of the revision list (file names with ".unity3d").</summary>
    public ICollection<string> versionTableKeys { get { return versionTable.Keys; } }

    private static int state_version420 = -1;

    public static float GetUnityVersion()
    {
        Regex regex = new Regex(@"\d.\d");
        Match match = regex.Match(Application.unityVersion);
        return float.Parse(match.Value, CultureInfo.InvariantCulture);
    }

    public enum LOAD_PRIORITY
    {
        /// <summary>
        /// ダウンロードが集中しないように一度に限界まで行う
        /// </summary>
        NORMAL,
        /// <summary>
        /// そのロードを行わない場合あり
        /// </summary>
        LOW,
        /// <summary>
        /// タスクロードを待つ
        /// </summary>
        HIGH,
    }

    public static bool isEnablePrefabTrap
    {
        get
        {
            return isVersion420;    
        }
    }
    /// <summary>
    /// external asset path, 末尾は/
    /// </summary>
    private string editorBasePath = "Assets/ResourcesExternal/";

	//--=== M2.0作成中の設定情報：ここから ===--//
	public bool IsLoadingMapResource{ 
		set{ 
			isLoadingMapResource = value; 
		}
	}

	//--=== M2.0作成中の設定情報：ここまで ===--//

    void Awake()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        DontDestroyOnLoad(this);
    }

    public Coroutine initStart(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath)
    {
        return StartCoroutine(initTask(dst, commonBundleResouceUrl, baseUrl, revisionListPath));
    }

    IEnumerator initTask(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath)
    {
        this.commonBundleResouceUrl = commonBundleResouceUrl;
        this.baseUrl = baseUrl;
        this.revisionListPath = revisionListPath;

        //　バージョンリストを読み込む
        {
            internalVersionTable.Clear();
            versionTable.Clear();
            string revisionListArchivePath = revisionListPath.Substring(0, revisionListPath.LastIndexOf(".")) + ".zip"; ;
            byte[] zipBytes = null;
            string cachedRevisionArchivePath = Application.temporaryCachePath + "/" + revisionListArchivePath + ".cache";
            {
                string md5Url = baseUrl + revisionListArchivePath + ".md5";
                bool updateFile = false;
                yield return StartCoroutine(CacheUtil.CheckUpdate(md5Url, cachedRevisionArchivePath, (bool updateRequired) => { updateFile = updateRequired; }));
                if (!updateFile)
                {
                    byte[] bytesData;
                    if (CacheUtil.Load(cachedRevisionArchivePath, out bytesData))
                    {
                        zipBytes = bytesData;
                    }
                    yield return null;
                }
                else
                {
                    zipBytes = null;
                }
            }

            bool isFromWWW = false;
            string list_text = null;
            string error_text = null;
            while(true)
            {
                if (zipBytes == null)
                {
                    //www以下の処理に時間がかかるため、その間の割り込み対策
                    duringLoad = true;

                    byte[] wwwBytes = null;
                    string wwwError = null;
                    yield return WWWUtil.LoadWWW((error, bytes) => { wwwError = error; wwwBytes = bytes; },
                        baseUrl + revisionListArchivePath,
                        new byte[1],
                        /*noCache*/ new Dictionary<string, string>() { { "Cache-Control", "no-cache" } },
                        30.0f,
                        6
                        );

                    duringLoad = false;

                    if (wwwError != null || wwwBytes == null)
                    {
                        yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 41.ToString(), wwwError, true);
                        continue;
                    }

                    zipBytes = wwwBytes;
                    isFromWWW = true;
                }
                {
                    using (MemoryStream mStream = new MemoryStream(zipBytes))
                    {
                        using (ZipFile zip = new ZipFile(mStream))
                        {
                            yield return null;

                            var entry = zip.GetEntry(revisionListPath);
                            if (entry == null)
                            {
                                dst("Zip Entry Not Found.");
                                yield break;
                            }
                            var bin = new byte[entry.Size];

                            yield return null;

                            try
                            {
                                using (var s = zip.GetInputStream(entry))
                                {
                                    StreamUtils.ReadFully(s, bin);
                                }
                            }
                            catch (System.Exception e)
                            {
                                error_text = "zip read ReadFully" + e.ToString();
                            }

                            yield return null;
                            try
                            {
                                list_text = System.Text.Encoding.UTF8.GetString(bin);
                            }
                            catch (System.Exception e)
                            {
                                error_text = "zip read GetString" + e.ToString();
                            }
                        }
                    }
                }

                yield return null;

                if (isFromWWW)
                {
                    try
                    {
                        if (CacheUtil.Save(cachedRevisionArchivePath, zipBytes))
                        {
                        }
                    }
                    catch (System.Exception e)
                    {
                        error_text = "zip read Save" + e.ToString();
                    }
                    yield return null;
                }

                if (!string.IsNullOrEmpty(error_text))
                {
                    yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 43.ToString(), error_text, true);
                    error_text = null;
                    zipBytes = null;
                    continue;
                }
                break;
            }

            yield return null;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            using (StringReader reader = new StringReader(list_text))
            {
                // 1行目はヘッダーなので無視する
                reader.ReadLine();

                while (true)
                {
                    string line = reader.ReadLine();
                    //ファイルが終了している場合は、whileループを抜ける
                    if (string.IsNullOrEmpty(line))
                    {
                        break;
                    }

                    //行を分割して、それぞれの配列に格納する
                    string[] colS = line.Split(',');
                    if (colS.Length < 2)
                    {
                        continue;
                    }

                    string path = colS[0];
                    int revision = 0;
                    int.TryParse(colS[1], out revision);
                    uint crc = 0;
                    if (colS.Length >= 4)
                    {
                        uint.TryParse(colS[3], out crc);
                    }
                    if (AvabelSetting.Instance.MyCacheSystem)
                    {
                        //キャッシュシステム有効
                        if (colS.Length >= 5)
                        {
                            uint.TryParse(colS[4], out crc);
                        }
                        else
                        {
                            crc = 0;
                        }
                    }
                    versionTable.Add(path, new AssetBundleInfo(revision, crc));

                    //たまに止める
                    if(sw.ElapsedMilliseconds >= 8)
                    {
                        yield return null;
                        sw.Reset();
                        sw.Start();
                    }
                }
            }
            sw.Stop();

            if (!string.IsNullOrEmpty(error_text))
            {
                yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 44.ToString(), error_text, false);
                error_text = null;
            }
        }

        if (!Application.isEditor && !AvabelSetting.Instance.GetDataOnPlatform().IgnoreInternalResources)
        {
            //// インターナルバージョンリスト読み込み
            byte[] zipBytes = null;
            var request = (TextAsset)Resources.Load("data/InternalRevisionInfo.zip");
            if (request != null)
            {
                zipBytes = request.bytes;
            }
            if (zipBytes != null)
            {
                try
                {
                    using (MemoryStream mStream = new MemoryStream(zipBytes))
                    {
                        using (ZipFile zip = new ZipFile(mStream))
                        {
                            var entry = zip.GetEntry("InternalRevisionInfo.csv");
                            if (entry == null)
                            {
                                dst("Zip Entry Not Found.");
                                yield break;
                            }
                            var bin = new byte[entry.Size];
                            using (var s = zip.GetInputStream(entry))
                            {
                                StreamUtils.ReadFully(s, bin);
                            }
                            string text = System.Text.Encoding.UTF8.GetString(bin);

                            using (StringReader reader = new StringReader(text))
                            {
                                // 1行目はヘッダーなので無視する
                                reader.ReadLine();

                                while (reader.Peek() >= 0)
                                {
                                    string line = reader.ReadLine();
                                    //ファイルが終了している場合は、whileループを抜ける
                                    if (line == null)
                                    {
                                        break;
                                    }

                                    //行を分割して、それぞれの配列に格納する
                                    string[] colS = line.Split(',');
                                    if (colS.Length < 2)
                                    {
                                        continue;
                                    }
                                    string path = colS[0];
                                    int    revision = int.Parse(colS[1]);
                                    uint crc = 0;
                                    if (colS.Length >= 4)
                                    {
                                        uint.TryParse(colS[3], out crc);
                                    }
                                    if (AvabelSetting.Instance.MyCacheSystem == true)
                                    {
                                        //キャッシュシステム有効
                                        if (colS.Length >= 5)
                                        {
                                            uint.TryParse(colS[4], out crc);
                                        }
                                        else
                                        {
                                            crc = 0;
                                        }
                                    }

                                    if (!internalVersionTable.ContainsKey(path))
                                    {
                                        bool watch_site = false;

                                        if (versionTable.ContainsKey(path))
                                        {
                                            if (revision < versionTable[path].ver)
                                            {
                                                watch_site = true;
                                            }
                                        }

                                        if (!watch_site)
                                        {
                                            internalVersionTable.Add(path, new AssetBundleInfo(revision, crc));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception)
                {
                }
            }
        }

        if (commonBundleResouceUrl != null)
        {
            //www以下の処理に時間がかかるため、その間の割り込み対策
            while(true)
            {
                duringLoad = true;
                {
                    byte[] wwwBytes = null;
                    string wwwError = null;
                    yield return WWWUtil.LoadWWW((error, bytes) => { wwwError = error; wwwBytes = bytes; },
                        commonBundleResouceUrl,
                        new byte[1],
                        /*noCache*/ new Dictionary<string, string>() { { "Cache-Control", "no-cache" } },
                        30.0f,
                        6
                        );

                    duringLoad = false;

                    if (wwwError != null || wwwBytes == null)
                    {
                        yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 42.ToString(), wwwError, true);
                        continue;
                    }

                    // 暗号キーの設定
                    if (AvabelSetting.Instance.isEncryption)
                    {
                        wwwBytes = CommonUtilBase.DecryptAssetBundle(wwwBytes);
                    }

                    var request = AssetBundle.LoadFromMemoryAsync(wwwBytes);
                    yield return request;
                    var assetBundle = request.assetBundle;
                    
                    commonBundleS.Add(assetBundle);
                    break;
                }
            }
        }

        dst(null);
    }

    string GetAssetBaseURL(string assetPath)
    {
        if (internalVersionTable.ContainsKey(assetPath))
        {
            string _url = Application.streamingAssetsPath;

            if(Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor == true)
            {
                //iOSはStreamはURL表記である必要がある。
                _url = "file://" + Application.streamingAssetsPath;
            }

            return _url + "/InternalResources/";
        }
        return baseUrl;
    }

    public static Coroutine LoadResourceStart(Action<string, UnityEngine.Object> dst, string assetPath)
    {
        return LoadResourceStart(dst, assetPath, UnloadTiming.SceneLoad, LOAD_PRIORITY.NORMAL);
    }

    /// <summary>
    /// 一般リソース（フィールドマップ・モデル・・・でない）の呼び出し
    /// </summary>
    /// <returns>The resource start.</returns>
    /// <param name="dst">Dst.</param>
    /// <param name="assetPath">Asset path.</param>
    /// <param name="unloadTiming">Unload timing.</param>
    public static Coroutine LoadResourceStart(Action<string, UnityEngine.Object> dst, string assetPath, UnloadTiming unloadTiming, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
    {
        return inst.StartCoroutine(inst.loadResourceTask(dst, assetPath, unloadTiming, false, loadPriority));
    }

	/// <summary>
	/// フィールドマップリソースの呼び出し（LoadMapResourceStart）
	/// </summary>
	/// <returns>The resource start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="path">Path.</param>
    public static Coroutine loadMapResourceStart(Action<string,UnityEngine.Object, string> dst, string path)
    {
        return inst.StartCoroutine (inst.loadMapResourceTask (dst, path, UnloadTiming.SceneLoad, false));
    }

    public IEnumerator loadResourceTask(Action<string, UnityEngine.Object> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
    {
        string assetPath = path + ".unity3d";
        string assetUrl = GetAssetBaseURL(assetPath) + assetPath;

        //そのホルダがロードしたいバンドルを同時ロードに制限をかける　（並列多過ぎでロード速度が遅くなるため）
        if (loadPriority == LOAD_PRIORITY.HIGH)
        {
            //フィールドマップなどの最大優先度ロード → 同時ロード数の制限を受けない
            while (curWWWS.FindIndex((string url) => { return url == path; }) >= 0)
            {
                yield return null;
            }
        }
        else 
        { 
            while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex((string url) => { return url == path; }) >= 0)
            {
                //LowのものはMapとかあったら消える
                if (isLoadingMapResource && loadPriority == LOAD_PRIORITY.LOW)
                {
                    dst("Error", null);
                    yield break;
                }

                yield return null;
            }
        }
        curWWWS.Add(path);
        fgCurWWWS.Add(path);

        UnityEngine.Object obj = null;
        yield return findInMemoryCacheAsync(path, (UnityEngine.Object res) => { obj = res; });

        if (obj != null)
        {
            dst(null, obj);
        }
        else
        {
            string error_text = null;
            AssetBundle bundle = null;

            yield return loadAssetBundleFromPath((string error, AssetBundle loaded) => { error_text = error; bundle = loaded; }, path, do_progress);

            if (error_text == null && bundle != null)
            {
                UnityEngine.Object asset = null;
                yield return bundle.GetMainAssetAsync(path, (UnityEngine.Object res) => { asset = res; });
                MemoryCacheAdd(path, unloadTiming, bundle);
                dst(null, asset);
            }
            else
            {
                UnityEngine.Object asset = Resources.Load(path);
                if (asset != null)
                {
                    dst(null, asset);
                }
                else
                {
                    dst(error_text, null);
                }
            }
        }

        curWWWS.Remove(path);
        fgCurWWWS.Remove(path);
    }

	/// <summary>
	/// フィールドマップのロードを実施するメソッド
	/// </summary>
	/// <returns>The map resource task.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="path">Path.</param>
	/// <param name="unloadTiming">Unload timing.</param>
	/// <param name="do_progress">If set to <c>true</c> do_progress.</param>
	public IEnumerator loadMapResourceTask (Action<string,UnityEngine.Object, string> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
	{
		string assetPath = path + ".unity3d";
		string assetUrl = GetAssetBaseURL (assetPath) + assetPath;

		if (loadPriority == LOAD_PRIORITY.HIGH) {
			//最大優先度ロード → 同時ロード数の制限を受けない
			while (curWWWS.FindIndex ((string url) => { return url == path; }) >= 0) {
				yield return null;
			}
		} else {
			while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex ((string url) => { return url == path; }) >= 0) {
				//LowのものはMapとかあったら消える
				if (isLoadingMapResource == true && loadPriority == LOAD_PRIORITY.LOW) {
					dst ("Error", null, null);
					yield break;
				}

				yield return null;
			}
		}

		//前回のフィールドマップシーンのバンドルをキャッシュに移す
		if (cacheSceneMap) {
			MemoryCacheAdd (cacheSceneMapPath, unloadTiming, cacheSceneMap);
			cacheSceneMap = null;
			cacheSceneMapPath = string.Empty;
			yield return null;
		}

		curWWWS.Add (path);
		fgCurWWWS.Add (path);

		string sceneName = string.Empty;
		UnityEngine.Object foundAsset = null;
		AssetBundle cachedBundle = MemoryCacheFind (path);

		if (cachedBundle != null) {
			if (cachedBundle.isStreamedSceneAssetBundle) {
				sceneName = GetStreamedSceneName (cachedBundle);
				cacheSceneMap = cachedBundle;
				cacheSceneMapPath = path;
			} else {
				yield return cachedBundle.GetMainAssetAsync (path, (UnityEngine.Object res) => {
					foundAsset = res;
				});
				MemoryCacheAdd (path, unloadTiming, cachedBundle);
			}
			dst (null, foundAsset, sceneName);
		} else {
			string error_text = null;
			AssetBundle bundle = null;

			yield return loadAssetBundleFromPath ((string error, AssetBundle loaded) => {
				error_text = error; 
				bundle = loaded; 
			}, path, do_progress);

			if (error_text == null && bundle != null) {

				UnityEngine.Object loadedAsset = null;
				string loadedSceneName = string.Empty;
				yield return JudgeMapAssetExec ((UnityEngine.Object prefab, string assetSceneName) => {
					loadedAsset = prefab;
					loadedSceneName = assetSceneName;
				}, bundle, path);

				if (string.IsNullOrEmpty (loadedSceneName)) {
					MemoryCacheAdd (path, unloadTiming, bundle);
				} else {
					cacheSceneMap = bundle;
					cacheSceneMapPath = path;
				}
				dst (null, loadedAsset, loadedSceneName);

			} else {
				dst (error_text, null, null);
			}
		}
		curWWWS.Remove (path);
		fgCurWWWS.Remove (path);
           
	}

	void LoadLocalAsset(Action<UnityEngine.Object> dst, string path, string extension, System.Type findType)
	{        		
		dst (null);
	}

	IEnumerator JudgeMapAssetExec(Action<UnityEngine.Object, string> dst, AssetBundle checkAssetBundle, string path) {
		//フィールドマップ以外はシーンを持っておらず、それ以外はシーンを持つ解析
		if (checkAssetBundle.isStreamedSceneAssetBundle) {

			dst (null, GetStreamedSceneName (checkAssetBundle));

		} else {

			UnityEngine.Object foundAsset = null;

			yield return checkAssetBundle.GetMainAssetAsync (path, (UnityEngine.Object res) => {
				foundAsset = res;
			});

			dst (foundAsset, null);
		}
	}

	/// <summary>
	/// シーン名を取得（フィールドマップシーン用）
	/// </summary>
	/// <returns>The stream scene name.</returns>
	/// <param name="asset">Asset.</param>
	string GetStreamedSceneName(AssetBundle asset){		

		//シーン側から名前を取得する
		return Path.GetFileNameWithoutExtension(asset.GetAllScenePaths()[0]);
	}

	public static Coroutine LoadResourceCacheOrDownload(Action<string, UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming = UnloadTiming.FewSecondsLater)
    {
        return inst.StartCoroutine(inst.loadResourceCacheOrDownload(dst, path, timeout, unloadTiming));
    }

    public IEnumerator loadResourceCacheOrDownload(Action<string, UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming)
    {
        string assetPath = path + ".unity3d";
        string assetUrl = GetAssetBaseURL(assetPath) + assetPath;

        while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex((string url) => { return url == path; }) >= 0)
        {                        
            yield return null;
        }
        curWWWS.Add(path);
        fgCurWWWS.Add(path);

        UnityEngine.Object obj = null;
        yield return findInMemoryCacheAsync(path, (UnityEngine.Object res) => { obj = res; });
        if (obj != null)
        {
            dst(null, obj);
        }
        else
        {
            if (AvabelSetting.Instance.MyCacheSystem || Caching.ready)
            {
                int ver = getVersion(assetPath);
                uint crc = AvabelSetting.Instance.CRCCheck ? getCRC(assetPath) : 0;

                using (WWW resourceWWW = AvabelSetting.Instance.MyCacheSystem ? loadCacheOrDownload(assetPath, ver) : loadCacheOrDownloadNative(assetUrl, ver, crc))
                {
                    DateTime pdDateTime2 = DateTime.Now.AddSeconds(timeout);

                    while (!resourceWWW.isDone && resourceWWW.error == null)
                    {
                        if (pdDateTime2 < DateTime.Now)
                        {
                            break;
                        }
                        yield return null;
                    };

                    if (resourceWWW != null && resourceWWW.isDone && resourceWWW.error == null)
                    {
                        WWW srcWWW = resourceWWW;
                        if (AvabelSetting.Instance.MyCacheSystem)
                        {
                            uint myCRC = CRC32.Calc(resourceWWW.bytes);
                            if (crc != 0 && crc != myCRC)
                            {
                                srcWWW = null;
                                yield return loadCacheOrDownload((_www) => { srcWWW = _www; }, assetPath, ver, crc);
                            }
                            else
                            {
                                CommonApi.WriteCacheInStorage(resourceWWW, assetPath, getVersion(assetPath));
                            }
                        }

                        AssetBundle bundle = null;

                        // 暗号キーの設定
                        if (srcWWW != null && AvabelSetting.Instance.isEncryption)
                        {
                            bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(srcWWW.bytes));
                        }
                        else if (srcWWW != null)
                        {
                            bundle = srcWWW.assetBundle;
                        }

                        if (bundle != null)
                        {
                            UnityEngine.Object asset = null;
                            yield return bundle.GetMainAssetAsync(path, (UnityEngine.Object res) => { asset = res; });
                            MemoryCacheAdd(path, unloadTiming, bundle);
                            dst(resourceWWW.error, asset);
                        }
                        else
                        {
                            dst("NotAssetBundleError", null);
                        }
                        if (srcWWW != null && srcWWW != resourceWWW)
                        {
                            srcWWW.Dispose();
                        }
                    }
                    else
                    {
                        string errorMessage = resourceWWW != null ? (resourceWWW.error ?? "TimeoutWWW") : null;
                        dst(errorMessage, null);
                    }
                }
            }
            else
            {
                dst("CachingNotReady", null);
            }
        }
        curWWWS.Remove(path);
        fgCurWWWS.Remove(path);
        yield break;
    }

    public IEnumerator downloadResourceTask(Action<string> dst, string path)
    {
        return downloadResourceTask(dst, path, false);
    }

    public IEnumerator downloadResourceTask(Action<string> dst, string path, bool do_progress)
    {
        string assetPath = path + ".unity3d";
        string assetUrl = GetAssetBaseURL(assetPath) + assetPath;

        while (bgCurWWWS.Count >= bgCurWWWSMax || curWWWS.FindIndex((string url) => { return url == path; }) >= 0)
        {
            yield return null;
        }

		//一瞬前にlastCache確認したものをキャッシュサーバーに再度問い合わせしている。このチェックはほぼ不要の可能性あり。
        if (isCachedFromPath(path))
        {
            dst(null);
            yield break;
        }
        curWWWS.Add(path);
        bgCurWWWS.Add(path);

        string error_text = null;
        AssetBundle bundle = null;

        yield return loadAssetBundleFromPath((string error, AssetBundle loaded) => { error_text = error; bundle = loaded; }, path, do_progress);

        if (string.IsNullOrEmpty(error_text) && bundle != null)
        {
            bundle.Unload(true);
            dst(null);
        }
        else
        {
            UnityEngine.Object asset = Resources.Load(path);
            if (asset != null)
            {
                Resources.UnloadAsset(asset);
                dst(null);
            }
            else
            {
                dst(error_text);
            }
        }

        curWWWS.Remove(path);
        bgCurWWWS.Remove(path);
    }

   

    static string RemovePathPrefab(string path)
    {
	    var baseLength = path.Length;
	    {
		    path = path.Replace("/Prefabs", string.Empty);
		    if (path.Length < baseLength)
		    {
		    }
		    else
		    {
				path = path.Replace("/Prefab", string.Empty);
				if (path.Length < baseLength)
				{
				}
			}
	    }
	    return path;
    }

    IEnumerator loadAssetBundleFromPath(Action<string, AssetBundle> dst, string path, bool do_progress)
    {
        var cachedAssetBundle = MemoryCacheFind(path);
        if (cachedAssetBundle)
        {
            dst(null, cachedAssetBundle);
            yield break;
        }

        if (isEnablePrefabTrap)
        {
            path = RemovePathPrefab(path);
        }

        string assetPath = path + ".unity3d";
        string assetBaseUrl = GetAssetBaseURL(assetPath);

        Stopwatch sw = new Stopwatch();
        {
            sw.Reset();
            sw.Start();
            {
                if (!AvabelSetting.Instance.MyCacheSystem)
                {
                    //Caching.readyが返ってくるまでの最初のWWWは失敗しやすいためループ処理で対処

                    float readyWaitTimeMax = 60;
                    float readyWaitStartTime = Time.time;
                    while (Caching.ready == false)
                    {
                        if (readyWaitStartTime + readyWaitTimeMax < Time.time)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }

            long ready_wait = sw.ElapsedMilliseconds;
            string error_text = null;
            AssetBundle retAssetBundle = null;
            bool needRetry = false;

            int retryWaitSec = 3;
            int retryMax = 4;
            int retryCnt = 0;

            string url = assetBaseUrl;
            string path_with_ext = path + ".unity3d";
            sw.Reset();
            sw.Start();
            do
            {
                {
                    needRetry = false;
                    error_text = null;
                    using (WWW sceneLoadWWW = loadWWWFromURLAndPath(url, path_with_ext))
                    {
                        if (do_progress)
                        {
                            progress_wwwS.Add(sceneLoadWWW);
                        }

                        //www以下の処理に時間がかかるため、その間の割り込み対策
                        duringLoad = true;
                        bool isTimeout = false;

                        yield return WWWUtil.IsDoneOrTimeoutWWW(
                            sceneLoadWWW,
                            30.0f, /* ※毎回 ここの時間が必要です*/
                            (bool dstIsTimeout) => { isTimeout = dstIsTimeout; },
                            true);

                        duringLoad = false;

                        if (do_progress)
                        {
                            progress_wwwS.Remove(sceneLoadWWW);
                        }
                        if (!isTimeout && sceneLoadWWW.error == null)
                        {

                            // 暗号キーの設定
                            if (AvabelSetting.Instance.isEncryption)
                            {
                                retAssetBundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(sceneLoadWWW.bytes));
                            }
                            else
                            {
                                retAssetBundle = sceneLoadWWW.assetBundle;
                            }

                            if (retAssetBundle == null)
                            {
                                Debug.LogError("[AssetBundle] 復号失敗: " + sceneLoadWWW.url + " bytesDownloaded: " + sceneLoadWWW.bytesDownloaded);
                                error_text = "NotAssetBundleError";
                                retAssetBundle = null;
                                needRetry = true;
                                retryCnt++;
                            }
                            else
                            {
                                if (AvabelSetting.Instance.MyCacheSystem)
                                {
                                    uint crc = AvabelSetting.Instance.CRCCheck ? getCRC(assetPath) : 0;
                                    uint myCRC = CRC32.Calc(sceneLoadWWW.bytes);
                                    if (crc != 0 && crc != myCRC)
                                    {
                                        Debug.LogError("[AssetBundle] loadAssetBundleFromPath NotEqualCRC  " + retryCnt + " " + assetPath + " " + crc + " " + myCRC);
                                        error_text = "NotEqualCRC";
                                        retAssetBundle.Unload(false);
                                        retAssetBundle = null;
                                        needRetry = true;
                                        retryCnt++;
                                    }
                                    else
                                    {
                                        CommonApi.WriteCacheInStorage(sceneLoadWWW, assetPath, getVersion(assetPath));
                                    }
                                }
                            }
                        }
                        else
                        {
                            string errorMessage = sceneLoadWWW.error ?? (isTimeout ? "TimeoutWWW" : "WWWError");
                            if (!isTimeout || (retryCnt != 0))
                            {
                                Debug.LogError("ファイルダウンロード失敗:" + errorMessage + "[" + sceneLoadWWW.url + "]");
                            }
                            error_text = errorMessage;
                            error_text = error_text.Trim();
                            retAssetBundle = null;
                            needRetry = true;
                            retryCnt++;

                            // 404エラーの場合はリトライしない
                            if (errorMessage.StartsWith("404"))
                            {
                                break;
                            }
                        }
                    }
                }

                if (needRetry == true)//AssetBundleリトライ待ち
                {
                    yield return new WaitForSeconds(retryWaitSec);
                }
            } while (needRetry == true && retryCnt < retryMax);

            dst(error_text, retAssetBundle);
        }
    }

    public IEnumerator ReadyAssetBundle()
    {
        string error_text = null;
        AssetBundle bundle = null;

        yield return loadAssetBundleFromPath((string error, AssetBundle loaded) => { error_text = error; bundle = loaded; }, ready_asset_path, false);
    }

    public void Reset()
    {
        ResetFewSecondsBundle();
        Resources.UnloadUnusedAssets();
    }
    void ResetFewSecondsBundle()
    {
        // キャッシュ数の上限を超えたAssetBundleをアンロードする
        while (bundleTableFewSeconds.Count > assetCacheCount && bundleTableFewSeconds.Count > 0)
        {
            var fwst = bundleTableFewSeconds[0];
            if (string.IsNullOrEmpty(fwst.Key))
            {
                //cacheSceneMapが消えるように
                if (fwst.Value)
                {
                    fwst.Value.Unload(false);
                }
                bundleTableFewSeconds.RemoveAt(0);
                break;
            }
            else if (curWWWS.Contains(fwst.Key))
            {
                bundleTableFewSeconds.RemoveAt(0);
                break;
            }
            else
            {
                if (fwst.Value)
                {
                    fwst.Value.Unload(false);
                }
                bundleTableFewSeconds.RemoveAt(0);
                break;
            }
        }
    }

    void SetNoBackupAttribute()
    {
    }

    private void OnApplicationPause()
    {
        SetNoBackupAttribute();
    }

    private void OnApplicationQuit()
    {
        ResetFewSecondsBundle();
        commonBundleS.Clear();

        SetNoBackupAttribute();
    }

    public static AssetBundleManager inst
    {
        get
        {
            if (!m_inst)
            {
                m_inst = (AssetBundleManager)FindObjectOfType(typeof(AssetBundleManager));
            }

            return m_inst;
        }
    }

    public static UnityEngine.Object LoadResource(string assetPath, UnloadTiming unloadTiming)
    {
        return inst.loadResource(assetPath, unloadTiming);
    }

    UnityEngine.Object loadResource(string path, UnloadTiming unloadTiming)
    {
        string assetPath = path + ".unity3d";
        string assetBaseUrl = GetAssetBaseURL(assetPath);
        string assetUrl = assetBaseUrl + assetPath;

        var obj = findInMemoryCache(path);
        if (obj != null)
        {
            return obj;
        }
        if (curWWWS.FindIndex((string url) => { return url == path; }) >= 0)
        {
            return null;
        }

        UnityEngine.Object objToReturn = null;

        AssetBundle bundle = null;
        if(AvabelSetting.Instance.MyCacheSystem == false)
        {
            if (Caching.ready)
            {
                if (Caching.IsVersionCached(assetUrl, getVersion(assetPath)))
                {
                    using (WWW www = loadWWWFromURLAndPath(assetBaseUrl, assetPath))
                    {
                        if (www != null)
                        {
                            // 暗号キーの設定
                            if (AvabelSetting.Instance.isEncryption)
                            {                                
                                bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(www.bytes));
                            }
                            else
                            {
                                bundle = www.assetBundle;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // 独自キャッシュシステム
            int ver = getVersion(assetPath);
            int version = PlayerPrefs.GetInt(assetPath);
            if (version != 0 && version == ver)
            {
                // キャッシュ有り
                string filename = CommonApi.ConversionFileName(assetPath);
                string path2 = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename;
                if (File.Exists(path2))
                {

                    // 暗号キーの設定
                    if (AvabelSetting.Instance.isEncryption)
                    {
                        bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(File.ReadAllBytes(path2)));
                    }
                    else
                    {
                        bundle = AssetBundle.LoadFromFile(path2);
                    }
                }
                else
                {
                    StartCoroutine(loadResourceCacheOrDownload((string error_nt, UnityEngine.Object loaded) => { }, path, 3.0f, UnloadTiming.FewSecondsLater));
                }
            }
            else
            {
                StartCoroutine(loadResourceCacheOrDownload((string error_nt, UnityEngine.Object loaded) => { }, path, 3.0f, UnloadTiming.FewSecondsLater));
            }
        }

        if (bundle != null)
        {
            var asset = bundle.GetMainAsset();
            MemoryCacheAdd(path, unloadTiming, bundle);
            objToReturn = asset;
        }
        else
        {
            objToReturn = Resources.Load(path);
        }
        return objToReturn;
    }

    public static UnityEngine.Object LoadResourceCR(string assetPath, UnloadTiming unloadTiming, Action<UnityEngine.Object> obj)
    {
        UnityEngine.Object _asset = null;
        inst.StartCoroutine(inst.loadResourceCR(assetPath, unloadTiming, (_a1) => { _asset = _a1; obj(_a1); }));
        return _asset;
    }

    IEnumerator loadResourceCR(String path, UnloadTiming unloadTiming, Action<UnityEngine.Object> _asset)
    {
        while (curWWWS.Contains(path) | bgCurWWWS.Contains(path))
        {
            yield return null;
        }

        string assetPath = path + ".unity3d";
        string assetBaseUrl = GetAssetBaseURL(assetPath);
        string assetUrl = assetBaseUrl + assetPath;

        curWWWS.Add(path);
        bgCurWWWS.Add(path);

        UnityEngine.Object obj = null;
        yield return findInMemoryCacheAsync(path, (UnityEngine.Object res) => { obj = res; });
        if (obj != null)
        {
            _asset.Invoke(obj);
            curWWWS.Remove(path);
            bgCurWWWS.Remove(path);
            yield break;
        }

        UnityEngine.Object retAsset = null;
        {
            AssetBundle bundle = null;
            if (AvabelSetting.Instance.MyCacheSystem || Caching.ready == true)
            {
                using (WWW www = loadWWWFromURLAndPath(assetBaseUrl, assetPath))
                {
                    float prog = 0;
                    DateTime dt = DateTime.Now.AddSeconds(30);
                    if (www != null)
                    {
                        for (; www.isDone == false;)
                        {
                            if (prog < www.progress)
                            {
                                prog = www.progress;
                            }
                            else if (dt < DateTime.Now)
                            {
                                break;
                            }
                            yield return null;
                        }
                        string error_text = www.error;

                        if (www.isDone && string.IsNullOrEmpty(error_text))
                        {
                            // 暗号キーの設定
                            if (AvabelSetting.Instance.isEncryption)
                            {
                                bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(www.bytes));
                            }
                            else
                            {
                                bundle = www.assetBundle;
                            }
                            if (bundle != null)
                            {
                                // キャッシュ書き込み
                                if (AvabelSetting.Instance.MyCacheSystem == true)
                                {
                                    CommonApi.WriteCacheInStorage(www, assetPath, getVersion(assetPath));
                                }
                            }
                        }
                    }


                }
            }

            

            if(bundle != null)
            {
                UnityEngine.Object asset = null;
                yield return bundle.GetMainAssetAsync(path, (UnityEngine.Object res) => { asset = res; });
                MemoryCacheAdd(path, unloadTiming, bundle);
                retAsset = asset;
            }
            else
            {
                retAsset = Resources.Load(path);
            }
        }
        _asset.Invoke(retAsset);

        curWWWS.Remove(path);
        bgCurWWWS.Remove(path);
    }

    WWW loadWWWFromURLAndPath(string url, string assetPath)
    {
        string assetUrl = url + assetPath;
        int ver = getVersion(assetPath);
        uint crc = AvabelSetting.Instance.CRCCheck ? getCRC(assetPath) : 0;

        if (AvabelSetting.Instance.MyCacheSystem == true)
        {
            //独自キャッシュシステム有効
            return loadCacheOrDownload(assetPath, ver);
        }
        else
        {
            if (Caching.ready)
            {
                return loadCacheOrDownloadNative(assetUrl, ver, crc);
            }
            else
            {
                return new WWW(assetUrl);
            }
        }
    }

    WWW loadCacheOrDownload(string assetPath, int version)
    {
        int ver = PlayerPrefs.GetInt(assetPath);

        string filename = CommonApi.ConversionFileName(assetPath);
        if (((ver == 0) || ((ver != 0) && (ver == version))) && File.Exists(Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename))
        {
            //start www
            return CommonApi.ReadCacheInStorage(filename);
        }
        return CommonApi.LoadWWWResource(assetPath);
    }

    IEnumerator loadCacheOrDownload(Action<WWW> act, string assetPath, int ver, uint crc = 0, int retryCnt = 3)
    {
        if (retryCnt <= 0)
        {
            act(null);
            yield break;
        }

        WWW www = loadCacheOrDownload(assetPath, ver);
        while (!www.isDone)
        {
            yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield return loadCacheOrDownload(lambdaArg => www = lambdaArg, assetPath, ver, crc, --retryCnt);
        }
        if (www != null && crc != 0)
        {
            uint myCRC = CRC32.Calc(www.bytes);
            if (myCRC != crc)
            {
                www.Dispose();
                yield return loadCacheOrDownload(lambdaArg => www = lambdaArg, assetPath, ver, crc, --retryCnt);
            }
        }
        act(www);
    }
    WWW loadCacheOrDownloadNative(string url, int version, uint crc)
    {
        string filename = url.Substring(url.LastIndexOf('/') + 1);

        int dotPos = filename.LastIndexOf('.');
        if (0 <= dotPos)
        {
            filename = filename.Remove(dotPos);
        }

        Caching.ClearOtherCachedVersions(filename, new Hash128(0, 0, 0, (uint)version));

        return WWW.LoadFromCacheOrDownload(url, version, crc);
    }

    public bool ContainsKeyVersionTable(string assetPath)
    {
        return versionTable.ContainsKey(assetPath) || internalVersionTable.ContainsKey(assetPath);
    }

    public int getVersion(string assetPath)
    {
        int ret = 0;
        if (internalVersionTable.ContainsKey(assetPath))
        {
            ret = internalVersionTable[assetPath].ver;
        }
        else if (versionTable.ContainsKey(assetPath))
        {
            ret = versionTable[assetPath].ver;
        }
        return ret;
    }

    public uint getCRC(string assetPath)
    {
        uint crc = 0;
        if (internalVersionTable.ContainsKey(assetPath))
        {
            crc = internalVersionTable[assetPath].crc;
        }
        else if (versionTable.ContainsKey(assetPath))
        {
            crc = versionTable[assetPath].crc;
        }
        return crc;
    }

    public bool isCachedFromPath(string path)
    {
        bool ret = false;

        ret = MemoryCacheIsCachedFromPath(path);

        if (ret == false)
        {
            string assetPath = path + ".unity3d";
            string assetBaseUrl = GetAssetBaseURL(assetPath);
            string assetUrl = assetBaseUrl + assetPath;

            if (AvabelSetting.Instance.MyCacheSystem == true)
            {
                if (ContainsKeyVersionTable(assetPath))
                {
                    int version = PlayerPrefs.GetInt(assetPath);
                    int ver = getVersion(assetPath);
                    string filename = CommonApi.ConversionFileName(assetPath);
                    if (version == ver && File.Exists(Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename))
                    {
                        ret = true;
                    }
                }
            }
            else
            {
                if (Caching.ready == true)
                {
                    if (ContainsKeyVersionTable(assetPath))
                    {
                        if (Caching.IsVersionCached(assetUrl, getVersion(assetPath)))
                        {
                            ret = true;
                        }
                    }
                }
            }
        }
        return ret;
    }

    UnityEngine.Object findInMemoryCache(string path)
    {
        UnityEngine.Object ret = null;
		AssetBundle cachedAssetBundle = MemoryCacheFind(path);
        if (cachedAssetBundle)
        {
			ret = cachedAssetBundle.GetMainAsset();
        }
        return ret;
    }

    IEnumerator findInMemoryCacheAsync(string path, Action<UnityEngine.Object> dest)
    {
        UnityEngine.Object foundAsset = null;
        {
            var cachedAssetBundle = MemoryCacheFind(path);
            if (cachedAssetBundle)
            {
                yield return cachedAssetBundle.GetMainAssetAsync(path, (UnityEngine.Object res) => { foundAsset = res; });
            }
        }
        dest(foundAsset);
    }

    AssetBundle MemoryCacheFind(string path)
    {
        AssetBundle ret = null;
        {
            int index = bundleTableFewSeconds.FindIndex((KeyValuePair<string, AssetBundle> pair) => { return pair.Key == path; });
            if (0 <= index)
            {
                var item = bundleTableFewSeconds[index];
                ret = item.Value;

                bundleTableFewSeconds.RemoveAt(index);
                bundleTableFewSeconds.Add(item);
            }
        }
        AssetBundle obj;
        if (ret == null && bundleTableAppQuit.TryGetValue(path, out obj))
        {
            ret = obj;
        }
        return ret;
    }

    bool MemoryCacheIsCachedFromPath(string path)
    {
        bool ret = false;
		if (bundleTableFewSeconds.Exists ((KeyValuePair<string, AssetBundle> pair) => { return pair.Key == path; }))
        {
            ret = true;
        }
        if (ret == false && bundleTableAppQuit.ContainsKey(path))
        {
            ret = true;
        }
        return ret;
    }

    void MemoryCacheAdd(string path, UnloadTiming unloadTiming, AssetBundle bundle)
    {
        if (unloadTiming == UnloadTiming.AppQuit)
        {
			bundleTableAppQuit[path] = bundle;
            return;
        }
		bundleTableFewSeconds.Add(new KeyValuePair<string, AssetBundle>(path, bundle));
    }

    public float getSumProgress()
    {
        float ret = 0;

        foreach (var www in progress_wwwS)
        {
            ret += www.progress;
        }

        return ret;
    }
    public int countOfLoading()
    {
        return curWWWS.Count;
    }

    void LateUpdate()
    {
        ResetFewSecondsBundle();
    }

    public void removeResource(string path, bool unloadAllLoadedObjects = false)
    {
        {
            int index = bundleTableFewSeconds.FindIndex((KeyValuePair<string, AssetBundle> pair) => { return pair.Key == path; });
            if (0 <= index)
            {
                bundleTableFewSeconds[index].Value.Unload(unloadAllLoadedObjects);
                bundleTableFewSeconds.RemoveAt(index);
            }
        }
        if (bundleTableAppQuit.ContainsKey(path))
        {
            bundleTableAppQuit[path].Unload(unloadAllLoadedObjects);
            bundleTableAppQuit.Remove(path);
        }
    }

    public string getBaseUrl()
    {
        return baseUrl;
    }

    public static bool IsFileCached(string path)
    {
        if (isEnablePrefabTrap)
        {
            path = RemovePathPrefab(path);
        }

        string img_path = path + ".unity3d";
        string img_url = inst.baseUrl + img_path;
        int ver = inst.getVersion(img_path);
        return AvabelSetting.Instance.MyCacheSystem ? (ver == UnityEngine.PlayerPrefs.GetInt(img_path)) && File.Exists(Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + CommonApi.ConversionFileName(img_path)) : Caching.IsVersionCached(img_url, ver);
    }

    public bool IsFileLoaded(string path)
    {
        return MemoryCacheIsCachedFromPath(path);
    }

    /// <summary>
    /// キャッシュをクリアする処理
    /// </summary>
    public static void CleanCache()
    {
        Caching.ClearCache();
        try
        {
            var dir = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// --usermodel.csにてDLしたリソースのテクスチャを初回にまとめて削除する
    /// </summary>
    protected void ClearCommonTexture()
    {
        foreach (var data in CommonTextureData.GetEnumerable())
        {
            Destroy(data.Value);
        }

        CommonTextureData.Clear();

    }
}
