/*
 * The running game: the single object made by the start-up scene "SceneInitGameSystem", which
 * InitGameSystem loads for the rest of the initialisation. It holds the player's settings
 * (sound, voice, chat, main UI), the per-character lists of the session (friends, stamps, chat,
 * status effects, login bonus, quests) and the current dungeon. Its start makes the SceneManager
 * with the field managers, waits for the shaders (touching avatargen starts their load) and then
 * reports isInitFinished. On each scene load it restarts the field start order; its own steps of
 * that order are Initializing_1st (read the quest lists of the character) and Initializing_2nd,
 * after which the player finishes its start.
 */
using System.Collections;
using UnityEngine;

public class GameSystem : GameSystemBase
{
    public static GameSystem inst;

    public SoundConfig soundConfig = new SoundConfig();
    public UISoundConfig uiSoundConfig = new UISoundConfig();
    public VoiceConfig voiceConfig = new VoiceConfig();
    public VoiceChatConfig voiceChatConfig = new VoiceChatConfig();
    public UGUI.MainUISetting mainUISetting = new UGUI.MainUISetting();

    public ChatDatas chatDatas = new ChatDatas();
    public FixedChatMessageList fixedChatMessageList = new FixedChatMessageList();
    public StampUserData stampUserData = new StampUserData();
    public FriendDatas friendDatas = new FriendDatas();
    public MenuIconDatas menuIconDatas = new MenuIconDatas();
    public StatusEffectData statusEffectData = new StatusEffectData();
    public LoginBonusReceive loginBonusReceive = new LoginBonusReceive();
    public QuestManager questManager = new QuestManager();
    public GuideLineManager guideLineManager = new GuideLineManager();
    public EventDefinesManager eventDefinesManager = new EventDefinesManager();
    public AttackCollisionManager attackCollisionManager = new AttackCollisionManager();

    /// <summary>Controller of the dungeon being played; set by the dungeon itself.</summary>
    public DungeonControllerSuperClass dungeonController;
    public DungeonControllerSuperClass.RoomType dungeonRoomType;
    public AsfGuildBattleEventController asfGuildBattleEventController;
    public BattleRoyaleEventController battleRoyaleEventController;

    /// <summary>The window manager open on top, closed when the main menu takes over.</summary>
    public WindowManager nowWindowManager;

    public bool isBagFull;
    /// <summary>Gacha that may be drawn for free now (0: none).</summary>
    public int freeGachaNo;

    void Awake()
    {
        if (inst != null && inst != this)
        {
            Destroy(gameObject);
            return;
        }
        inst = this;
        DontDestroyOnLoad(gameObject);

        soundConfig.Load();
        uiSoundConfig.Load();
        voiceConfig.Load();
        voiceChatConfig.Load();

        if (SceneManager.inst == null)
        {
            new GameObject("SceneManager").AddComponent<SceneManager>();
        }
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
            inst = null;
        }
    }

    IEnumerator Start()
    {
        totalProgress = 2;
        currentProgress = 0;
        AvabelShaders shaders = avatargen.shaders;
        while (currentShaderProgress < totalShaderProgress)
        {
            yield return null;
        }
        shaderLoadFinished = true;
        currentProgress++;
        yield return null;
        currentProgress++;
        isInitFinished = true;
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (mode != UnityEngine.SceneManagement.LoadSceneMode.Single)
        {
            return;
        }
        ResetInitSceneState();
        m_QuestLoading = false;
    }

    bool m_QuestLoading;

    void Update()
    {
        if (currentSceneInitState == sceneInitState.Initializing_1st && !m_QuestLoading)
        {
            m_QuestLoading = true;
            StartCoroutine(LoadQuestsTask());
        }
        else if (currentSceneInitState == sceneInitState.Initializing_2nd)
        {
            ProgInitSceneState();
        }
    }

    IEnumerator LoadQuestsTask()
    {
        fixedChatMessageList.LoadAllSettings();
        yield return questManager.LoadTask();
        m_QuestLoading = false;
        if (currentSceneInitState == sceneInitState.Initializing_1st)
        {
            ProgInitSceneState();
        }
    }
}
