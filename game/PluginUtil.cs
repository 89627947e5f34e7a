using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class PluginUtil {
  /// <summary>
  /// ユーザー識別UUID取得
  /// </summary>
  /// <returns></returns>
	public static string GetGarnorexUUID() {
		string ID = string.Empty;
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc              = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
      ID                                      = _jc.CallStatic<string> ("getGarnorexUUID");
#endif
		}
		return ID;
	}

  /// <summary>
  /// AdvertisingID（広告トラッキングUDID）取得
  /// </summary>
  /// <returns></returns>
  public static string GetAdvertisingId() {
		string ID = null;
		return ID;
	}

  /// <summary>
  /// android.intent.category.LEANBACK_LAUNCHER」を含んでいるかどうか
  /// </summary>
  /// <returns>true : 含んでいる,  false : 含んでいない</returns>
  public static bool hasLeanbackLauncherCategory() {
		bool ret = false;
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc  = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
      ret = _jc.CallStatic<bool> ("hasLeanbackLauncherCategory");
#endif
		}
		return ret;
	}

  /// <summary>
  /// ゲーム中、画面をつけっぱなしにするかどうか
  /// </summary>
  /// <param name="flag">true : つけっぱなし</param>
  public static void SetKeepScreen(bool flag) {
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			_jc.CallStatic("setKeepScreenFlag",flag );
#endif
    }
	}

  /// <summary>
  /// ブラウザ起動
  /// </summary>
  /// <param name="url">遷移先のURL</param>
  /// <param name="isAppQuit">true:ブラウザ起動後にアプリ終了</param>
	public static void SpawnBrowser( string url, bool isAppQuit ) {
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			_jc.CallStatic("SpawnBrowser", url);
			if( isAppQuit ) Application.Quit();
#endif
		} else {
			Application.OpenURL(url);
    }
  }

  public static bool DisableIdleTimer {
		set {
		}
	}

  /// <summary>
  /// 外部キャッシュフォルダの絶対PATH取得
  /// </summary>
  public static string GetExternalCacheDirPath() {
    if (!Application.isEditor) {
#if UNITY_ANDROID
			AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			return _jc.CallStatic<string>("GetExternalCacheDirPath");
#endif
    }
    return Path.Combine(Path.GetTempPath(), "UnityApp").Replace(Path.DirectorySeparatorChar, '/');
  }

  public static bool IsAirplaneModeOn() {
		if (!Application.isEditor) {
#if UNITY_ANDROID
			AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			return _jc.CallStatic<bool>("isAirplaneModeOn");
#endif
		}
		return false;
	}

  /// <summary>
  /// アプリがインストールされてるか
  /// </summary>
  /// <param name="_packageName">パッケージ名</param>
  /// <returns>true : インストールされている</returns>
  public static bool IsInstalledApps(string _packageName) {
		string[] apps = null;

		if (!Application.isEditor) {
#if UNITY_ANDROID
			AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			string strApps = _jc.CallStatic<string>("GetInstalledApps");

			if (!string.IsNullOrEmpty(strApps)) {
				apps = strApps.Split( '\t' );
      }

			if (apps != null) {
				for (int i = 0; i < apps.Length; ++i) {
					if( apps[ i ] == _packageName ) return true;
        }
			}
#endif
    }
		return false;
	}

  /// <summary>
  /// 指定スキームを使用するアプリかどうか
  /// </summary>
  /// <param name="_url">スキーム名</param>
  /// <returns>true : スキームを使用できる</returns>
  public static bool CheckUseUrlScheme(string _url) {
		return false;
  }

  /// <summary>
  /// クリップボードにテキストを保存
  /// </summary>
  /// <param name="text">テキスト</param>
  public static void SetClipboardText(string text) {
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
			_jc.CallStatic("setClipboardText", text);
#endif
    }
	}
  /// <summary>
  /// モックモードが有効であるかどうか
  /// </summary>
  /// <returns>true: ON</returns>
  public static bool IsLocationMockModeEnable() {
		if (!Application.isEditor) {
#if UNITY_ANDROID
      AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
			return _jc.CallStatic<bool>("isLocationMockModeEnable");
#endif
    }
		return false;
	}

  /// <summary>
  /// iOSシステムバージョン取得
  /// </summary>
  public static float GetIOSSystemVersion() {
		float iOSSystemVer = 0.0f;
		return iOSSystemVer;
	}

  /// <summary>
  /// アプリのパッケージ名取得
  /// </summary>
  public static string GetAppliName()
	{
		if (string.IsNullOrEmpty(m_appName))
		{
#if UNITY_ANDROID
			AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
      m_appName = _jc.CallStatic<string>("getPackageName");
			return m_appName;
#endif
    }
		return m_appName;
	}

  /// <summary>
  /// アプリのバージョン名取得（※非推奨）
  /// </summary>
  /// <returns>"1.0.2"</returns>
  [Obsolete("Use PluginUtil.GetAppVersionName\niOSがアプリバージョンではなくビルドバージョンを返しているため")]
	public static string GetVersionName()
	{
		AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
		return _jc.CallStatic<string>("getVersionName");
  }

  /// <summary>
  /// アプリのバージョン名取得
  /// </summary>
  /// <returns>"1.0.2"</returns>
  public static string GetAppVersionName() {
    AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
    return _jc.CallStatic<string>("getVersionName");
  }

  /// <summary>
  /// 旧IDを取得する（IDシステム変更時の旧ID）
  /// </summary>
  public static string GetOldGarnorexID() {
		return null;
	}

  /// <summary>
  /// システムデフォルトのロケール取得
  /// </summary>
  /// <returns>プラグイン側で取ったロケール</returns>
	public static string GetSystemLocale() {
		string _locale = string.Empty;
		if (!Application.isEditor) {
#if UNITY_ANDROID
			AndroidJavaClass _jc = new AndroidJavaClass ("com.garnorex.avabel.UnityAndroidUtil");
			_locale = _jc.CallStatic<string>("getDefaultLocale");
#endif
		}
		return _locale;
	}

  /// <summary>
  /// Linuxカーネルの空きメモリサイズ取得（/proc/meminfo MemFree+Buffers+Cached）
  /// </summary>
  /// <returns></returns>
  public static long GetHeapAvailableSize() {
    long avsize = 2000000000L;
#if UNITY_ANDROID && !UNITY_EDITOR
    using (var _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil")) {
      avsize = _jc.CallStatic<long>("GetLinuxHeapAvailableSize");
    }
#endif
    return avsize;
  }

  /// <summary>
  /// Linuxカーネルのヒープ総容量取得（/proc/meminfo MemTotal）
  /// </summary>
  public static long GetPssHeapTotalSize() {
    AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
    long size = (long)_jc.CallStatic<int>("GetPssHeapTotalSize") * 1024;     //kB
    return size;
  }

  /// <summary>
  /// 電池残量
  /// </summary>
  /// <returns></returns>
  public static float GetBatteryPar() {
    float batteryPar = 0.0f;
    AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
    batteryPar = _jc.CallStatic<float>("getBatteryPar");
    return batteryPar;
  }

  /// <summary>
  /// 現在の時間(単体利用禁止)
  /// </summary>
  /// <returns></returns>
  public static string GetTimeString() {
    string ts = "00:00";
    AndroidJavaClass _jc = new AndroidJavaClass("com.garnorex.avabel.UnityAndroidUtil");
    ts = _jc.CallStatic<string>("getTimeString");
    return ts;
  }

  /// <summary>
  /// 外部のcacheデバイスの空き容量
  /// </summary>
  private static int availableStorageMb_Android {
    get {
      int availableStorage = 0;
      var statFs = new AndroidJavaObject("android.os.StatFs", Application.temporaryCachePath);
      // Android4.3から非推奨になったgetAvailableBlocksを包む形で記述
      int availableBlocks = statFs.Call<int>("getAvailableBlocks");
      int blockSize = statFs.Call<int>("getBlockSize");
      long availableBytes = ((long)availableBlocks) * ((long)blockSize);
      availableStorage = (int)(availableBytes / 1048576);

      return availableStorage;
    }
  }

  private static int availableStorageMb_Win {
    get {
      return 1024;
    }
  }

  public static int AvailableStorageMB {
    get {
      int availableStorage = 0;
#if UNITY_ANDROID
      availableStorage = availableStorageMb_Android;
#endif
      return availableStorage;
    }
  }

  private static string m_appName = string.Empty;
}
