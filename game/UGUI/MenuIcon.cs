/*
 * Button for one menu icon, showing a sprite, a localized label and a notification mark. SetData
 * fills all three from an icon kind and its IconSetting. The mark shows only when the setting's
 * informMarkType is Normal. SetData also records a creation number that the panel uses to order
 * icons with equal priority. GetIconName maps kinds to string table entries and is also used by
 * the room edit icon. Kinds it does not list get an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
/// <summary>
/// ButtonControlBase&lt;MenuIcon&gt; supplies onClick, whose listeners receive the clicked
/// MenuIcon.
/// </summary>
public class MenuIcon : ButtonControlBase<MenuIcon>
{
    [SerializeField]
    private AtlasImage _image = null;
    private AtlasImage image { get { return _image; } }

    [SerializeField]
    private Text _label = null;
    private Text label { get { return _label; } }

    [SerializeField]
    private Image _notify = null;
    private Image notify { get { return _notify; } }

    #region プロパティ

    /// <summary>
    /// Set only by SetData, and stays at its default value until then.
    /// </summary>
    public MenuIconDatas.IconKind type { get; private set; }

    /// <summary>
    /// Increasing number handed in by the panel. It breaks ties between icons that share a sortID.
    /// </summary>
    public int createId { get; private set; }

    #endregion

    #region メソッド

    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="setting"></param>
    public void SetData(MenuIconDatas.IconKind kind, MenuIconPanel.IconSetting setting, int createId)
    {
        type                = kind;
        // LoginBonus and None both leave this icon's own mark hidden.
        notifyMarkEnable    = (setting.informMarkType == MenuIconPanel.InformMarkType.Normal);
        label.text          = UIUtil.GetModifiedMessage(GetIconName(kind));
        SetImage(setting);
        // A pooled icon reused for another kind gets its type, mark, label, sprite and id all
        // replaced here.
        this.createId       = createId;
    }

    /// <summary>
    /// 画像差し替え
    /// </summary>
    public void SetImage(MenuIconPanel.IconSetting setting)
    {
        // Only the sprite changes, while type, label and mark stay as they are. This lets the
        // panel show another kind's image on an existing icon.
        AtlasResources.inst.SetMainSpriteAtlas(image, setting.textureName);
    }

    /// <summary>
    /// 通知画像の有効・無効
    /// </summary>
    public bool notifyMarkEnable
    {
        // Backed directly by the Image's enabled flag. The state therefore stays on the component
        // while the icon sits in the pool, until SetData resets it.
        get { return notify.enabled; }
        set { notify.enabled = value;  }
    }

    /// <summary>
    /// アイコン名取得
    /// </summary>
    /// <param name="iconKind"></param>
    /// <returns></returns>
    public static string GetIconName(MenuIconDatas.IconKind iconKind)
    {
        switch (iconKind)
        {
            case MenuIconDatas.IconKind.Mail:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Mail);                     // メール

            case MenuIconDatas.IconKind.Apply:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Join);                     // アイテム受け取り

            case MenuIconDatas.IconKind.Achieve:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Achievements);             // 実績達成一覧

            case MenuIconDatas.IconKind.FreeGacha:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_FreeRottery);              // 無料ガチャ

            case MenuIconDatas.IconKind.Sale:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Sale);                     // セール

            case MenuIconDatas.IconKind.WvWReturn:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_TripToGuildHome);          // WvW帰還ポータル

            case MenuIconDatas.IconKind.WvWCircumstances:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_BattleSituation);          // WvW戦況表示

            case MenuIconDatas.IconKind.WvWFixedChat:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_TacticalFormat);           // WvW定型文表示

            case MenuIconDatas.IconKind.LevelUp:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_LevelUp);                  // レベルアップ

            case MenuIconDatas.IconKind.Quest:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Quest);                    // クエスト

            case MenuIconDatas.IconKind.MyRoomEdit:
            // Both room edit kinds share one label. So do the two emotion shortcut kinds, and the
            // quest accept and report kinds.
            case MenuIconDatas.IconKind.GuildRoomEdit:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_RoomEdit);                 // お部屋模様替えアイコン
            
            case MenuIconDatas.IconKind.EmotionShortCutOn:
            case MenuIconDatas.IconKind.EmotionShortCutOff:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_Action);                   // アクション

            case MenuIconDatas.IconKind.HomeReturn:
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_HomeBack);                 // マイホーム帰還

            case MenuIconDatas.IconKind.QuestAccept:              // クエスト受注
            case MenuIconDatas.IconKind.QuestReport:              // クエスト報告
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_QuestConfirm);             // クエスト確認

            case MenuIconDatas.IconKind.LoginBonus:               // ログインボーナス
                return StringTable.GetStringTable(StringTable.TableData.MenuIconName_LoginBonus);
            
            // TutorialVideo, for example, has no case and gets an empty label.
            default:
                return string.Empty;
        }
    }

    #endregion メソッド
}
}
