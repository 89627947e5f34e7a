/*
 * Runs the startup logo scene. Awake creates the background, movie player, logo panel and loading
 * window, and starts game-system initialisation. Start fades in from black and then runs
 * DeleteLogo and PlayBGM side by side. DeleteLogo waits for initialisation and then for a skip tap
 * or the movie's end, fades out, and loads the title or character-creation scene. movieEnded is
 * only set by the handler OepningMovieLoadTask attaches, so until that coroutine has run, only a
 * tap ends the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using UnityEngine.SceneManagement;

public class GameLogoScene : MonoBehaviour {

    #region 各種コンポーネント
    public LoadingWindow LoadingWindow { get; private set; }
    public GameLogoPanel gameLogoPanel { get; private set; }
    public BackgroundPanel backgroundImage { get; private set; }
    OpeningMovie moviePlayer { get; set; }
    #endregion

    /// <summary>
    /// Becomes true only when the movie raises OnPlayEnd; DeleteLogo resets it to false before
    /// waiting on it.
    /// </summary>
    bool movieEnded { get; set; }

    //テレポアスタートのBGMはここで固定
    static readonly string TITLE_BGM_ASSET_PATH = "bgm/Prefab/001_BGM_TITLE";
    static readonly string SCENE_TITLE = "SceneTitle";
    static readonly string SCENE_CHARA_MAKING = "SceneCharaMaking";

    static readonly string TITLE_LOGO_SPRITE_NAME = "titlelogo";
    static readonly Vector3 TITLE_LOGO_SCALE = new Vector3(674, 176, 1);

    [SerializeField]
    private AudioListener audioListener;

    [SerializeField]
    private float fadeTime = 1.5f;                  //!< フェードにかかる時間

    /// <summary>
    /// Each Awake overwrites this, so the most recently awoken scene object is the one returned.
    /// </summary>
    static GameLogoScene instance = null;
    public static GameLogoScene Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        backgroundImage = BackgroundPanel.Create(CanvasManager.Layer.CAMERA_TOP, Color.white, true);
        moviePlayer = OpeningMovie.Create();
        gameLogoPanel = GameLogoPanel.Create();
        LoadingWindow = LoadingWindow.Create();
        LoadingWindow.LogoNoDisplay();

        Application.targetFrameRate = 30;

        // Initialisation is started here, and Start and DeleteLogo later fetch the same task
        // through GetInitGameSystemTask.
        CommonApi.InitGameSystemTask();
    }

    private IEnumerator Start()
    {
        FadeView.instance.SetColor(Color.black);
        // With the default fadeTime of 1.5 the fade-in lasts 2.0 seconds.
        FadeView.instance.FadeIn(this.fadeTime + 0.5f);

        yield return new WaitUntil(() => { return FadeView.instance.isIdle; });
        var initGameSystem = CommonApi.GetInitGameSystemTask();
        // Dialogs from initialisation are only allowed once the fade-in has finished.
        initGameSystem.AllowShowDialog = true;

        StartCoroutine(DeleteLogo());

        StartCoroutine(PlayBGM());
    }

    private IEnumerator PlayBGM()
    {
        yield return new WaitUntil(() => AssetBundleManager.inst != null);
        yield return new WaitUntil(() => SoundManager.inst != null);

        AssetBundleManager.LoadResourceStart(
            (error, asset) =>
             {
                 // A null asset means the load failed, and then no title music plays.
                 if (asset != null)
                 {
                     AudioSource audioSource = ((GameObject)asset).GetComponent<AudioSource>();
                     SoundManager.inst.PlayBgm(audioSource.clip, false);
                 }
             },
             TITLE_BGM_ASSET_PATH);

        yield return new WaitUntil(() => GameSystem.inst != null);

        // The scene's own AudioListener is removed only after GameSystem.inst exists, so a
        // listener stays in the scene until then.
        Destroy(audioListener);
    }

    public IEnumerator DeleteLogo()
    {
        var initGameSystem = CommonApi.GetInitGameSystemTask();
        yield return new WaitWhile(() => { return !initGameSystem.IsDoneInit; });

        if (LoadingWindow)
        {
            LoadingWindow.gameObject.SetActive(false);
        }

        // With looping off, the movie can reach its end and raise OnPlayEnd.
        this.moviePlayer.looping = false;

        movieEnded = false;
        bool skip = false;

        var skipPanel = GachaDirection.DirectionSkipPanel.Create(() => { skip = true; }, "TAP TO SKIP");

        yield return new WaitUntil(() => skip || movieEnded);

         Destroy(skipPanel.gameObject);

        yield return FadeView.instance.FadeOutTask(this.fadeTime);

        int? charaNum = initGameSystem.charaCount;
        // A missing count, at least one character, or banLv of 2 or more leads to the title. Only
        // a known count of zero with banLv below 2 goes to character creation. For example, count
        // 0 with banLv 2 still loads the title.
        if (!charaNum.HasValue || charaNum.Value > 0 || NetManager.inst.banLv >= 2)
        {
            //キャラクター数が1以上ならタイトル画面へ進む
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_TITLE);
        }
        else
        {
            //キャラクター数が0ならキャラクター作成画面へ進む
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_CHARA_MAKING);
        }
    }

    public IEnumerator OepningMovieLoadTask()
    {
        yield return new WaitUntil(() => moviePlayer && moviePlayer.loadedClip);
        moviePlayer.Play();

        // The end handler is attached after Play, so it relies on the movie not finishing within
        // the same call.
        moviePlayer.OnPlayEnd += () => { movieEnded = true; };
        gameLogoPanel.MoveLogo();
    }

    /// <summary>
    /// Only the loading window and the background are destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        if (LoadingWindow)
        {
            Destroy(LoadingWindow.gameObject);
        }
        if (backgroundImage)
        {
            Destroy(backgroundImage.gameObject);
        }
    }
}
