/*
 * Holds the main UI options and stores each one as an int in PlayerPrefs under a fixed key. These
 * options cover control pad size, minimap size, alpha and visibility, chat log alpha, text size
 * and behaviour, and panel visibility. Save writes the same keys that Load reads, and bools are
 * stored as 1 or 0. onUpdate exposes an event whose listeners receive this setting object.
 * padScaleTable turns the pad size choice into a scale factor.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
// 説明：UI設定管理
public class MainUISetting
{
    /// <summary> コンストラクタ </summary>
    public MainUISetting()
    {
        // Default must run first, because Load passes the current values to PlayerPrefs.GetInt as
        // fallbacks. Keys that were never saved therefore keep these defaults.
        Default();
        Load();
    }

    /// <summary> コントロールパットの大きさの設定 </summary>
    public enum PadScaleType
    {
        /// <summary>
        /// Normal is 0 and Small is 1. These are also the indices into padScaleTable, giving scales
        /// of 1 and 0.8.
        /// </summary>
        Normal = 0, // 標準
        Small,      // 小さめ
    }

    /// <summary> ミニマップの大きさの設定 </summary>
    public enum MiniMapScale
    {
        /// <summary>
        /// None is 0 here and in the chat log enums below, and Default never chooses it.
        /// </summary>
        None = 0,
        Normal,     // 標準
        Large,      // 大きめ
    }

    /// <summary> ミニマップの位置の透明度の設定 </summary>
    public enum MiniMapAlpha
    {
        None = 0,
        Low,        // 低め
        High,       // 高め
    }

    /// <summary> チャットログの透明度の設定 </summary>
    public enum ChatLogAlphaType
    {
        None = 0,
        Alpha20,   
        Alpha40,   
        Alpha60,   
        Alpha80,   
        Alpha100
    }

    /// <summary> チャットログの文字の大きさの設定 </summary>
    public enum ChatLogCharaSizeType
    {
        None = 0,
        Small,    
        Medium,   
        Large,
        Max
    }

    #region UI

    /// <summary> コントロールパットの大きさ</summary>
    public PadScaleType padScaleType { get; set; }

    /// <summary> ミニマップの大きさ</summary>
    public MiniMapScale minimapScale { get; set; }

    /// <summary> ミニマップの位置の透明度</summary>
    public MiniMapAlpha minimapAlpha { get; set; }

    /// <summary> ミニマップの非表示 有効/無効 </summary>
    public bool minimapDisable { get; set; }

    /// <summary>  チャットログの透明度</summary>
    public ChatLogAlphaType chatLogAlphaType { get; set; }

    /// <summary>  チャットログの文字の大きさ </summary>
    public ChatLogCharaSizeType chatLogCharaSizeType { get; set; }

    /// <summary> チャットログのクリック有効/無効  </summary>
    public bool isLogClickEnable { get; set; }

    /// <summary> チャットログスクロールの確認 有効/無効  </summary>
    public bool isChatCheck { get; set; }

    /// <summary> クエスト進行状況パネルの表示 有効/無効  </summary>
    public bool questProgressPanelEnable { get; set; }

    /// <summary> 現在の指令パネルの表示 有効/無効  </summary>
    public bool missionPanelEnable { get; set; }

    /// <summary> 救援依頼ボタンの表示 有効/無効  </summary>
    public bool rescueBoardButtonEnable { get; set; }

    #endregion

    /// <summary>  設定値読込 </summary>
    public void Load()
    {
        // Stored ints are cast to the enum with no range check, so any stored number comes back as
        // that enum value, named or not.
        padScaleType = (PadScaleType)PlayerPrefs.GetInt("OptionControlPadSizeType", (int)padScaleType);
        minimapScale = (MiniMapScale)PlayerPrefs.GetInt("OptionMiniMapScale", (int)minimapScale);
        minimapAlpha = (MiniMapAlpha)PlayerPrefs.GetInt("OptionMiniMapDispAlpha", (int)minimapAlpha);
        // A bool comes back true only when the stored int is exactly 1. The fallback maps the
        // current value to 1 or 0.
        minimapDisable = PlayerPrefs.GetInt("OptionMiniMapIsDisp", minimapDisable ? 1 : 0) == 1;
        chatLogAlphaType = (ChatLogAlphaType)PlayerPrefs.GetInt("OptionChatAlpha", (int)chatLogAlphaType);
        chatLogCharaSizeType = (ChatLogCharaSizeType)PlayerPrefs.GetInt("OptionChatLogCharaSize", (int)chatLogCharaSizeType);
        isLogClickEnable = PlayerPrefs.GetInt("OptionChatLogType", isLogClickEnable ? 1 : 0) == 1;
        isChatCheck = PlayerPrefs.GetInt("OptionChatChatCheck", isChatCheck ? 1 : 0) == 1;
        // Each key string must match the one in Save exactly as written, or the saved value is
        // never read back.
        missionPanelEnable = PlayerPrefs.GetInt("OptionControlMissionDispEnbale", missionPanelEnable ? 1 : 0) == 1;
        questProgressPanelEnable = PlayerPrefs.GetInt("OptionControlQuestInfoDispEnbale", questProgressPanelEnable ? 1 : 0) == 1;
        rescueBoardButtonEnable = PlayerPrefs.GetInt("OptionControlRescueBoardButtonEnable", rescueBoardButtonEnable ? 1 : 0) == 1;
    }

    /// <summary>  設定値保存 </summary>
    public void Save()
    {
        // Only SetInt is called here. Unity writes PlayerPrefs to disk on quit or when
        // PlayerPrefs.Save is called.
        PlayerPrefs.SetInt("OptionControlPadSizeType", (int)padScaleType);
        PlayerPrefs.SetInt("OptionMiniMapScale", (int)minimapScale);
        PlayerPrefs.SetInt("OptionMiniMapDispAlpha", (int)minimapAlpha);
        PlayerPrefs.SetInt("OptionMiniMapIsDisp", minimapDisable ? 1 : 0);
        PlayerPrefs.SetInt("OptionChatAlpha", (int)chatLogAlphaType);
        PlayerPrefs.SetInt("OptionChatLogCharaSize", (int)chatLogCharaSizeType);
        PlayerPrefs.SetInt("OptionChatLogType", isLogClickEnable ? 1 : 0);
        PlayerPrefs.SetInt("OptionChatChatCheck", isChatCheck ? 1 : 0);
        PlayerPrefs.SetInt("OptionControlMissionDispEnbale", missionPanelEnable ? 1 : 0);
        PlayerPrefs.SetInt("OptionControlQuestInfoDispEnbale", questProgressPanelEnable ? 1 : 0);
        PlayerPrefs.SetInt("OptionControlRescueBoardButtonEnable", rescueBoardButtonEnable ? 1 : 0);
    }

    /// <summary> デフォルト値にする </summary>
    public void Default()
    {
        padScaleType = PadScaleType.Normal;
        minimapScale = MiniMapScale.Normal;
        minimapAlpha = MiniMapAlpha.Low;
        minimapDisable = false;
        // As stored ints, Alpha60 is 3 and Medium is 2.
        chatLogAlphaType = ChatLogAlphaType.Alpha60;
        chatLogCharaSizeType = ChatLogCharaSizeType.Medium;

        isLogClickEnable = false;
        isChatCheck = false;
        questProgressPanelEnable = true;
        missionPanelEnable = true;
        rescueBoardButtonEnable = true;
    }

    /// <summary>
    /// Created once with the object, so listeners added through onUpdate stay attached across Load,
    /// Save and Default.
    /// </summary>
    private UpdateEvent _onUpdate = new UpdateEvent();
    /// <summary> 設定更新時のイベント </summary>
    virtual public UpdateEvent onUpdate { get { return _onUpdate; } }
    public class UpdateEvent : UnityEvent<MainUISetting> { };


    /// <summary> コントロールパットサイズ テーブル</summary>
    public readonly float[] padScaleTable = {1f, 0.8f};
}
}
