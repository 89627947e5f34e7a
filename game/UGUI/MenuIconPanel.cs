/*
 * Shows the current menu icons in a horizontal strip, following the add, delete, delete-all and
 * image-switch events of GameSystem's menuIconDatas. Icons come from a pool or from the prefab,
 * and iconSettingDict gives each its sprite, sort priority and mark type. Changes only set
 * isDirty. LateUpdate then sorts, reorders siblings, and resizes the strip and its slide tweens to
 * iconWidth times the count. A panel-level mark shows a Normal or LoginBonus notice: adding icons
 * raises it, and clicks or removals recompute it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;

namespace UGUI
{
/// <summary>
/// メニューアイコンパネル
/// </summary>
public class MenuIconPanel : MonoBehaviour
{
    /// <summary>
    /// 通知マーク種別
    /// </summary>
    public enum InformMarkType
    {
        /// <summary>
        /// Order matters because OnAddIcon compares these with &lt;. LoginBonus (2) outranks Normal
        /// (1), which outranks None (0).
        /// </summary>
        None,
        Normal,
        LoginBonus,
    }

    public struct IconSetting
    {
        public IconSetting(string name, byte sortID, InformMarkType informMarkType = InformMarkType.None)
        {
            textureName = name;
            // A lower sortID comes earlier in sibling order. Equal values fall back to the
            // creation number.
            this.sortID = sortID;
            this.informMarkType = informMarkType;
        }

        public string textureName
        {
            get;
            private set;
        }

        public byte sortID
        {
            get;
            private set;
        }

        public InformMarkType informMarkType
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// アイコン設定辞書
    /// </summary>
    private CompactDictionary<MenuIconDatas.IconKind, IconSetting> iconSettingDict = new CompactDictionary<MenuIconDatas.IconKind, IconSetting>()
    {
        {MenuIconDatas.IconKind.Mail, new IconSetting("Mail", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.Apply, new IconSetting("exclamationMark", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.Achieve, new IconSetting("BookIcon", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.FreeGacha, new IconSetting("presentbox", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.Sale, new IconSetting("SaleIcon", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.WvWReturn, new IconSetting("wvw_transfer_menu", 3) },
        {MenuIconDatas.IconKind.WvWCircumstances, new IconSetting("wvw_tactical_menu", 2) },
        {MenuIconDatas.IconKind.WvWFixedChat, new IconSetting("wvw_chat", 4) },
        {MenuIconDatas.IconKind.LevelUp, new IconSetting("lvup", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.Quest, new IconSetting("QueCheck", 10, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.EmotionShortCutOn, new IconSetting("emo_mode", 0, InformMarkType.Normal) },
        {MenuIconDatas.IconKind.EmotionShortCutOff, new IconSetting("emo_mode_2", 0) },
        {MenuIconDatas.IconKind.TutorialVideo, new IconSetting("TutorialMovie", 14) },
        {MenuIconDatas.IconKind.HomeReturn, new IconSetting("windowFrameBlack", 15) },
        {MenuIconDatas.IconKind.GuildRoomEdit, new IconSetting("Return", 2) },
        {MenuIconDatas.IconKind.MyRoomEdit, new IconSetting("QueCheck", 3) },
        {MenuIconDatas.IconKind.LoginBonus, new IconSetting("login_stamp", 20, InformMarkType.LoginBonus) },
        {MenuIconDatas.IconKind.QuestAccept, new IconSetting("QueIcon", 10, InformMarkType.Normal) },
    };

    #region SerializeField

    /// <summary>
    /// アイコンを含んだパネルのドロワー
    /// </summary>
    [SerializeField]
    private MenuIconDrawerControl _iconDrawer = null;
    public MenuIconDrawerControl iconDrawer { get { return _iconDrawer; } }

    /// <summary>
    /// メニューアイコンのプレファブ
    /// </summary>
    [SerializeField]
    private MenuIcon _menuIconPrefab = null;
    private MenuIcon menuIconPrefab { get { return _menuIconPrefab; } }

    /// <summary>
    /// 通常のお知らせマークのオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _normalNotify = null;
    private GameObject normalNotify { get { return _normalNotify; } }

    /// <summary>
    /// ログインボーナスのお知らせマークのオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _loginBonusNotify = null;
    private GameObject loginBonusNotify { get { return _loginBonusNotify; } }

    /// <summary>
    /// 該当のIconPrefabを格納するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _listRoot = null;
    private GameObject listRoot { get { return _listRoot; } }

    /// <summary>
    /// 位置を変更するTween
    /// </summary>
    [SerializeField]
    private uTools.TweenPosition _tween = null;
    private uTools.TweenPosition tween { get { return _tween; } }

    /// <summary>
    /// サイズを変更するTween
    /// </summary>
    [SerializeField]
    private TweenRect _tweenRect = null;
    private TweenRect tweenRect { get { return _tweenRect; } }

    #endregion

    /// <summary>
    /// 表示中のアイコンリスト
    /// </summary>
    public List<MenuIcon> iconList
    {
        get;
        set;
    }

    /// <summary>
    /// プールリスト
    /// </summary>
    private List<MenuIcon> poolList
    {
        get;
        set;
    }

    /// <summary>
    /// create順保証用id
    /// </summary>
    private int createId
    {
        get;
        set;
    }

    /// <summary>
    /// 通知マーク種別
    /// </summary>
    private InformMarkType notifyMarkType
    {
        // The setter activates at most one of the two objects, so the getter reads back the last
        // value set.
        get { return normalNotify.activeSelf ? InformMarkType.Normal : (loginBonusNotify.activeSelf ? InformMarkType.LoginBonus : InformMarkType.None); }
        set
        {
            normalNotify.SetActive(value == InformMarkType.Normal);
            loginBonusNotify.SetActive(value == InformMarkType.LoginBonus);
        }
    }

    /// <summary>
    /// 更新する必要があるかどうか
    /// </summary>
    private bool isDirty
    {
        // Every add or delete sets this. Only SortIcon clears it, and only when the layout group
        // is active, so changes made meanwhile are applied later.
        get;
        set;
    }

    /// <summary>
    /// アイコン幅
    /// </summary>
    private float iconWidth
    {
        get;
        set;
    }

    /// <summary>
    /// リストサイズ調整用レイアウトのキャッシュ値
    /// </summary>
    private HorizontalOrVerticalLayoutGroup layoutGroupCache
    {
        get;
        set;
    }

    /// <summary>
    /// 起動時の処理
    /// </summary>
    private void Awake()
    {
        iconList = new List<MenuIcon>();
        poolList = new List<MenuIcon>();

        AtlasResources.inst.SetMainSpriteAtlas(loginBonusNotify.GetComponentInChildren<AtlasImage>(true), "login_stamp");
        notifyMarkType = InformMarkType.None;

        // Width per icon is the prefab width plus layout spacing. For example, 80 wide with 10
        // spacing gives 90, so three icons size the strip to 270.
        iconWidth = UIExtension.RectTransform(menuIconPrefab).sizeDelta.x + listRoot.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;
        layoutGroupCache = GetComponent<HorizontalOrVerticalLayoutGroup>();
    }

    /// <summary>
    /// Shows the menu icons of the game's data (GameSystem.menuIconDatas) and follows their changes.
    /// </summary>
    private void Start()
    {
        var datas = GameSystem.inst.menuIconDatas;
        datas.onIconAdd.AddListener(OnAddIcon);
        datas.onIconDelete.AddListener(OnDeleteIcon);
        datas.onAllIconDelete.AddListener(OnDeleteAll);
        datas.onIconImageSwitch.AddListener(OnIconImageSwitch);
        // Replays icons that already exist, since their add events fired before this panel
        // listened.
        datas.iconExistDataList.ForEach(OnAddIcon);
    }

    private void OnDestroy()
    {
        // Removes the same four listeners that Start added, so the shared data stops calling a
        // destroyed panel.
        var datas = GameSystem.inst.menuIconDatas;
        datas.onIconAdd.RemoveListener(OnAddIcon);
        datas.onIconDelete.RemoveListener(OnDeleteIcon);
        datas.onAllIconDelete.RemoveListener(OnDeleteAll);
        datas.onIconImageSwitch.RemoveListener(OnIconImageSwitch);
    }

    /// <summary>
    /// 該当IconのGameObjectを格納している場所のRectTransformのサイズ操作しているので、
    /// サイズ操作前に各値を変更したい場合を想定して、ここでアイコンの並び操作を行います。
    /// MarkForRebuildにすれば２フレーム先になって目的外の動作するのでＬＵ
    /// </summary>
    private void LateUpdate()
    {
        // This runs every frame but is cheap, because SortIcon returns at once unless isDirty is
        // set.
        SortIcon();
    }

    /// <summary>
    /// アイコン追加
    /// </summary>
    /// <param name="type"></param>
    public void OnAddIcon(MenuIconDatas.IconKind type)
    {
        // 生成済みかチェック
        if (iconList.Exists(icon => icon.type==type))
        {
            // This keeps each kind at most once in iconList.
            return;
        }

        // アイコンを生成
        var icon    = CreateIcon();
        // The setting supplies sprite name, priority and mark type. Mail, for example, gives the
        // Mail sprite, sortID 10 and a Normal mark.
        var setting = iconSettingDict[type];
        // Pre-increment, so the first icon gets 1 and later ids keep rising across deletes. A
        // reused pooled icon also gets a fresh id.
        icon.SetData(type, setting, ++createId);
        icon.name = type.ToString();
        icon.gameObject.SetActive(true);

        // 表示中のアイコンリストに放り込む
        iconList.Add(icon);

        // 通知中でなかった
        if (notifyMarkType < setting.informMarkType)
        {
            // The panel mark only rises here. With Normal shown, a LoginBonus icon switches it to
            // LoginBonus, while a None icon leaves it unchanged.
            notifyMarkType = setting.informMarkType;
        }

        isDirty    = true;
    }

    /// <summary>
    /// アイコン削除
    /// </summary>
    /// <param name="type"></param>
    public void OnDeleteIcon(MenuIconDatas.IconKind type)
    {
        // 消したいものを普通にdestroyするとインデックスのおかしいのができちゃうのでリストからGet→次に使い回せるようにしまっておく
        var icon = iconList.Find(icon2 => icon2.type == type);
        // Unity's bool conversion treats a null result from Find as false.
        if(!icon)
        {
            return;
        }

        // The icon is deactivated and pooled rather than destroyed. CreateIcon reuses the most
        // recently pooled one.
        icon.gameObject.SetActive(false);
        iconList.Remove(icon);
        poolList.Add(icon);

        // 通知中だったとき
        if(icon.notifyMarkEnable ||icon.type == MenuIconDatas.IconKind.LoginBonus)
        {
            // Recomputed from the remaining icons. Any LoginBonus icon keeps LoginBonus; otherwise
            // the mark is Normal if some icon still shows its own mark, else None.
            notifyMarkType = iconList.Exists(ico => ico.type == MenuIconDatas.IconKind.LoginBonus) ? InformMarkType.LoginBonus
                : (iconList.TrueForAll(ico => !ico.notifyMarkEnable) ? InformMarkType.None : InformMarkType.Normal);
        }

        isDirty = true;
    }

    /// <summary>
    /// 全アイコン削除
    /// </summary>
    public void OnDeleteAll()
    {
        for (var index = 0; index < iconList.Count; ++index)
        {
            iconList[index].gameObject.SetActive(false);
        }

        // Pooled icons keep their click listener and parent, ready for CreateIcon.
        poolList.AddRange(iconList);
        iconList.Clear();
        notifyMarkType  = InformMarkType.None;
        isDirty         = true;
    }

    /// <summary>
    /// アイコンをソート
    /// </summary>
    private void SortIcon()
    {
        // Skipped while the layout group is inactive. isDirty then stays true, so the sort runs
        // once the group is active again.
        if(!isDirty || !layoutGroupCache.IsActive())
        {
            return;
        }

        // ソートしておく
        iconList.Sort((iconA, iconB) =>
        {
            // sortID is a byte, so the difference fits in an int. For example, WvWCircumstances
            // (2) against Mail (10) gives -8, while two sortID 10 icons tie and fall to createId.
            var result = iconSettingDict[iconA.type].sortID - iconSettingDict[iconB.type].sortID;

            if(result == 0)
            {
                result = iconA.createId - iconB.createId;
            }

            return result;
        });

        // 順序をソートした順にしておく
        for (int index = 0; index < iconList.Count; ++index)
        {
            // The layout group arranges children by sibling order, so this turns list order into
            // screen order.
            iconList[index].transform.SetSiblingIndex(index);
        }

        // サイズ調整
        var size = iconWidth * iconList.Count;
        // With three icons of width 90, the size is 270. The slide then starts at x = -270, and
        // tweenRect grows to 270.
        tween.from.x = -size;
        tweenRect.to.x = size;

        var root = (RectTransform)listRoot.transform.parent;
        root.SetSizeDeltaX(size);

        // ForceUpdateRectTransforms で処理したLayout内にアイコンを並べる処理を実行
        root.ForceUpdateRectTransforms();
        // Places the icons within this frame instead of waiting for a later layout pass.
        layoutGroupCache.SetLayoutHorizontal();

        isDirty = false;
    }

    /// <summary>
    /// アイコン生成
    /// </summary>
    /// <returns></returns>
    private MenuIcon CreateIcon()
    {
        MenuIcon result = null;

        if (poolList.Count > 0)
        {
            // Takes from the end, so removing it does not shift the remaining entries.
            int lastIndex = poolList.Count - 1;
            result = poolList[lastIndex];
            poolList.RemoveAt(lastIndex);
        }
        else
        {
            result = Instantiate(menuIconPrefab, menuIconPrefab.transform.parent);
            // The listener is added only when an icon is first instantiated. Pooled icons keep it,
            // so reuse never adds it twice.
            result.onClick.AddListener(OnClickIcon);
        }

        result.gameObject.SetActive(true);

        return result;
    }

    /// <summary>
    /// アイコンがクリックされたとき
    /// </summary>
    /// <param name="icon"></param>
    private void OnClickIcon(MenuIcon icon)
    {
        // Clicks while the player is dead do nothing, and the marks stay as they are.
        if (PlayerController.inst.IsDead)
        {
            return;
        }
        MenuIconExec.IconClickAction(icon.type, false);
        // The icon's own mark is cleared first, so the check below counts it as handled.
        icon.notifyMarkEnable = false;

        // 通常のマークが出ているときは
        if (notifyMarkType == InformMarkType.Normal)
        {
            // もし通知中のアイコンがないなら、マーク消す
            if (iconList.TrueForAll(ico => !ico.notifyMarkEnable))
            {
                notifyMarkType = InformMarkType.None;
            }
        }
    }

    /// <summary>
    /// アイコンの画像種別を変更する
    /// </summary>
    /// <param name="targetIcon"></param>
    /// <param name="newImageIcon"></param>
    public void OnIconImageSwitch(MenuIconDatas.IconKind targetIcon, MenuIconDatas.IconKind newImageIcon)
    {
        for (int index = 0; index < iconList.Count; ++index)
        {
            var icon = iconList[index];
            // Kinds are unique in iconList, so at most one icon matches and the loop stops there.
            if (icon.type != targetIcon) continue;
            // Only the sprite comes from newImageIcon. Sorting and the label still follow the
            // icon's own type.
            var setting = iconSettingDict[newImageIcon];
            icon.SetImage(setting);
            return;
        }
    }

    /// <summary>
    /// アイコンリストの設定
    /// </summary>
    /// <param name="iconList"></param>
    public void SetIconList(List<MenuIconDatas.IconKind> iconList)
    {
        // The parameter named iconList hides the property here. Each entry goes through OnAddIcon,
        // so kinds already shown are skipped.
        for (var index = 0; index < iconList.Count; ++index)
        {
            OnAddIcon(iconList[index]);
        }
    }
}
}
