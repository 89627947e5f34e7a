/*
 * Process-wide state of the client, shared as static members by GameSystem and its callers:
 * build and platform flags, version strings, notification switches of the options, the progress
 * of the start-up (InitGameSystem shows it while GameSystem works), the NGUI root and its size,
 * and the step order in which field objects finish their initialisation (sceneInitState: the
 * shortcuts first, then GameSystem's own steps, then the player).
 */
using UnityEngine;

public class GameSystemBase : MonoBehaviour
{
    /// <summary>Steps of a field scene's start, in order.</summary>
    public enum sceneInitState
    {
        Update_Initialize_Uninitializd,
        Initializing_1st,
        Initializing_2nd,
        Initializing_3rd,
        Initialized,
    }

    static sceneInitState s_SceneInitState = sceneInitState.Update_Initialize_Uninitializd;

    /// <summary>True when the field start has reached step state.</summary>
    public static bool isEnableInit(sceneInitState state)
    {
        return s_SceneInitState == state;
    }

    /// <summary>Moves the field start on to the next step.</summary>
    public static void ProgInitSceneState()
    {
        if (s_SceneInitState < sceneInitState.Initialized)
        {
            s_SceneInitState++;
        }
    }

    /// <summary>Starts the step order again (a field scene was loaded).</summary>
    protected static void ResetInitSceneState()
    {
        s_SceneInitState = sceneInitState.Update_Initialize_Uninitializd;
    }

    protected static sceneInitState currentSceneInitState
    {
        get { return s_SceneInitState; }
    }

    // build and platform
    public static bool DevelopFlag = Debug.isDebugBuild;
    public static bool EnableDebugLog = Debug.isDebugBuild;
    public static bool isDevelopServer;
    public static bool IsEditorForceGarnorexId;
    public static bool GoogleSpecialFlag;
    public static bool IsGoogleplayPlatform = Application.platform == RuntimePlatform.Android;
    public static bool IsTormeToPlatform;
    public static bool IsOnesCompanyPlatform;
    public static bool IsEnableGooglePlus;
    public static bool IsEnablePushNotifications = true;
    public static bool isUnderReview;

    public static bool IsAndroidTVPlatform()
    {
        return Application.platform == RuntimePlatform.Android && PluginUtil.hasLeanbackLauncherCategory();
    }

    // versions
    public static string appliVersion = "0.0.0";
    public static string serverVersion;
    public static string clientcompatibleServerVersion = "0.0.0.0";
    public static bool isOldVerServer;
    /// <summary>Extra host mappings of server groups (proxies), in addition to the server list.</summary>
    public static ServerMappingInfoList OptionalServerMapping = new ServerMappingInfoList();

    // notification switches of the options
    public static bool NotifyEnable = true;
    public static bool RaidNotifyEnable = true;
    public static bool GuerrillaNotifyEnable = true;
    public static bool SiegeNotifyEnable = true;
    public static bool InspectionDispEnable = true;

    // start-up progress
    public static bool isInitFinished;
    public static int currentProgress;
    public static int totalProgress = 1;
    public static int currentShaderProgress;
    /// <summary>Number of progress steps of AvabelShaders.LoadShader.</summary>
    public static int totalShaderProgress = 54;
    public static bool shaderLoadFinished;

    // NGUI root
    const int UI_ROOT_HEIGHT = 640;

    static UIRoot s_UIRoot;

    /// <summary>The NGUI root of the 2D UI ("UI Root (2D)"); made when no scene holds one.</summary>
    public static UIRoot UIRoot
    {
        get
        {
            if (s_UIRoot == null)
            {
                GameObject uiRootObject = GameObject.Find(GameConstants.UI_ROOT_PATH);
                if (uiRootObject == null)
                {
                    uiRootObject = new GameObject(GameConstants.UI_ROOT_PATH);
                    DontDestroyOnLoad(uiRootObject);
                }
                s_UIRoot = uiRootObject.GetComponent<UIRoot>();
                if (s_UIRoot == null)
                {
                    s_UIRoot = uiRootObject.AddComponent<UIRoot>();
                }
            }
            return s_UIRoot;
        }
    }

    /// <summary>Height of the UI root in UI units (fixed).</summary>
    public static int UIRootHeight
    {
        get { return UI_ROOT_HEIGHT; }
    }

    /// <summary>Width of the UI root in UI units: the height scaled by the screen's aspect.</summary>
    public static int UIRootWidth
    {
        get { return Screen.height > 0 ? UI_ROOT_HEIGHT * Screen.width / Screen.height : UI_ROOT_HEIGHT * 16 / 9; }
    }
}
