/*
 * The field's main HUD on the MainUI layer: menu, shortcut menu, main menu, chat, skill buttons,
 * stick, touch screen, portrait and the PvP panel, each shown or hidden by its flag (and all of
 * it by active / visible). RegistEvent joins the skill buttons to the shortcut controllers of
 * ShortCutManager (one button per controller, in order; missing buttons are made from the
 * button prefab), and the mini map to the field's managers (each added character gets its
 * icon). It also keeps an exit button (label and action) while a dungeon needs one, the event icons of its two grids, the mini map (which reads
 * each new field map), the channel and the field name, and the guide focus that the tutorial puts
 * on a menu button. Its chat area holds one fixed chat bar per fixed message (GameSystem's
 * fixedChatMessageList, set again when the list is edited); a bar's tap says its message with the
 * message's stamp through the FixedChatManager, whose Update runs each frame and greys the bars
 * while a remark must wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// MainUI is both a UIPanel and the IMainUI the game talks to. Most flags and setters act on a
    /// serialized child object at once, while the menu masks are also kept so CheckMenuButtonEnable
    /// can apply them again. Each RegistEvent call should be matched by UnregistEvent before the
    /// next one, because both sides add UnityEvent listeners rather than replace them.
    /// </summary>
    public class MainUI : UIPanel, IMainUI
    {
        public const string ResourcePath = "UGUI/MainUI/MainUI";
        public const string SkillButtonResourcePath = "UGUI/MainUI/SkillTouchButton";
        public const string FixedChatBarResourcePath = "UGUI/MainUI/FixedChatBar";

        /// <summary>チュートリアルでガイドを出すボタン</summary>
        public enum FocusIndex
        {
            /// <summary>
            /// The enum only names the buttons; SetMainMenuGuideFocus takes an object, so any value
            /// can be stored in guideFocus.
            /// </summary>
            SHORTCUT_EQUIP_OPTIMIZE,
            SHORTCUT_AUTO_STATUS_UP,
        }

        [SerializeField] GameObject _root;
        [SerializeField] GameObject _menu;
        [SerializeField] GameObject _shortcutMenu;
        [SerializeField] MainMenuExec _mainMenu;
        [SerializeField] MenuIconPanel _menuIconPanel;
        [SerializeField] GameObject _chat;
        [SerializeField] GameObject _skill;
        [SerializeField] TouchStick _stick;
        [SerializeField] GameObject _touchScreen;
        [SerializeField] GameObject _controlPad;
        [SerializeField] GameObject _portrait;
        [SerializeField] GameObject _pvpPanelRoot;
        [SerializeField] GameObject _partyJoinButton;
        [SerializeField] GameObject _partyAcceptButton;
        [SerializeField] GameObject _saleIconGrid;
        [SerializeField] GameObject _roomIconGrid;
        [SerializeField] MiniMap _miniMap;
        [SerializeField] GameObject _guideFocus;
        [SerializeField] Text _channelText;
        [SerializeField] Text _fieldText;
        [SerializeField] Button _exitButton;
        [SerializeField] Text _exitButtonText;
        /// <summary>
        /// Starts with whatever buttons the prefab holds and only grows in RegistEvent. Index i
        /// always pairs with shortcut controller i.
        /// </summary>
        [SerializeField] SkillTouchButton[] _skillButtons = new SkillTouchButton[0];

        /// <summary>
        /// Keeps the icons from both grids so DestroyEventIcon can remove them all without walking
        /// either grid.
        /// </summary>
        readonly List<GameObject> _eventIcons = new List<GameObject>();
        readonly FixedChatManager _fixedChatManager = new FixedChatManager();
        readonly List<FixedChatBar> _fixedChatBars = new List<FixedChatBar>();
        Action _guideCallBack;
        /// <summary>
        /// Both defaults set every bit. Before any Set call, CheckMenuButtonEnable therefore shows
        /// the first 8 main-menu children and up to 32 shortcut-menu children.
        /// </summary>
        byte _mainMenuMask = byte.MaxValue;
        int _shopMenuMask = -1;
        /// <summary>
        /// Keeps each page's last mask even when that page index has no child yet.
        /// </summary>
        readonly Dictionary<int, int> _subMenuMasks = new Dictionary<int, int>();

        public MainUISetting setting { get; private set; }
        /// <summary>
        /// Null means no channel, and the channel text is then left empty.
        /// </summary>
        public int? channel { get; private set; }
        public FieldElement field { get; private set; }
        public object guideFocus { get; private set; }

        public static MainUI Create()
        {
            MainUI ui = UIUtil.CreatePanelUI<MainUI>(ResourcePath, CanvasManager.Layer.MainUI);
            // Both start hidden, and only CreateExitButton and SetMainMenuGuideFocus show them.
            ui._exitButton.gameObject.SetActive(false);
            ui._guideFocus.SetActive(false);
            return ui;
        }

        /// <summary>
        /// active turns the whole panel object on or off, while visible only toggles _root. With
        /// active false the component's Update stops too, and so do the fixed chat manager's ticks.
        /// </summary>
        public bool active { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
        public bool visible { get { return _root.activeSelf; } set { _root.SetActive(value); } }
        public bool pvpPanelActive { get { return _pvpPanelRoot.activeSelf; } set { _pvpPanelRoot.SetActive(value); } }
        public bool menuActive { get { return _menu.activeSelf; } set { _menu.SetActive(value); } }
        public bool shortcutMenuActive { get { return _shortcutMenu.activeSelf; } set { _shortcutMenu.SetActive(value); } }
        public bool mainMenuActive { get { return _mainMenu.gameObject.activeSelf; } set { _mainMenu.gameObject.SetActive(value); } }
        public bool chatActive { get { return _chat.activeSelf; } set { _chat.SetActive(value); } }
        public bool skillActive { get { return _skill.activeSelf; } set { _skill.SetActive(value); } }
        public bool stickActive { get { return _stick.gameObject.activeSelf; } set { _stick.gameObject.SetActive(value); } }
        public bool touchScreenActive { get { return _touchScreen.activeSelf; } set { _touchScreen.SetActive(value); } }
        public bool controlPadEnable { get { return _controlPad.activeSelf; } set { _controlPad.SetActive(value); } }
        public bool portraitEnable { get { return _portrait.activeSelf; } set { _portrait.SetActive(value); } }

        /// <summary>
        /// The exit button is considered to exist exactly while its object is active.
        /// </summary>
        public bool exitButtonExist { get { return _exitButton.gameObject.activeSelf; } }

        public void CreateExitButton(string label, UnityAction clickAction)
        {
            _exitButtonText.text = label;
            // Clearing first keeps only one action, so a second CreateExitButton call replaces the
            // earlier one.
            _exitButton.onClick.RemoveAllListeners();
            _exitButton.onClick.AddListener(clickAction);
            _exitButton.gameObject.SetActive(true);
        }

        public void DestroyExitButton()
        {
            _exitButton.onClick.RemoveAllListeners();
            _exitButton.gameObject.SetActive(false);
        }

        public void RegistEventIcon(EventIconGridType gridType, GameObject icon)
        {
            // Any grid type other than Sale goes to the room grid. SetParent with false keeps the
            // icon's local layout instead of its world position.
            icon.transform.SetParent(gridType == EventIconGridType.Sale ? _saleIconGrid.transform : _roomIconGrid.transform, false);
            _eventIcons.Add(icon);
        }

        public void DestroyEventIcon()
        {
            foreach (GameObject icon in _eventIcons)
            {
                // An icon may already have been destroyed elsewhere; Unity's null check skips
                // those.
                if (icon != null)
                {
                    Destroy(icon);
                }
            }
            _eventIcons.Clear();
        }

        /// <summary>PvPやダンジョンの表示（カウント、開始ボタン、人数など）を並べる</summary>
        public void RegistPvpPanel(GameObject panel)
        {
            panel.transform.SetParent(_pvpPanelRoot.transform, false);
        }

        public void DestroyPvpPanel()
        {
            // Destroy only takes effect at the end of the frame, so the child list does not change
            // while the loop walks it.
            foreach (Transform panel in _pvpPanelRoot.transform)
            {
                Destroy(panel.gameObject);
            }
        }

        /// <summary>メニューアイコンの画面位置（表示中の物のみ）</summary>
        public Vector2? GetMenuIconScreenPosition(MenuIconDatas.IconKind type)
        {
            // The lookup matches the enum name against the direct children of the main menu only.
            // An icon hidden by its own mask or by a parent gives null.
            Transform icon = _mainMenu.transform.Find(type.ToString());
            if (icon == null || !icon.gameObject.activeInHierarchy)
            {
                return null;
            }
            return new Vector2(icon.position.x, icon.position.y);
        }

        public void CheckMenuButtonEnable()
        {
            // Applies the remembered main and shop masks again, for example after those children
            // were shown or hidden elsewhere.
            SetMainMenuVisible(_mainMenuMask);
            SetShopMenuVisible(_shopMenuMask);
        }

        public void RegistEvent()
        {
            // Without a ShortCutManager the list is empty, so no button is wired. Missing buttons
            // are still not created in that case.
            SkillTouchButtonController[] controllers = ShortCutManager.m_inst != null ? ShortCutManager.m_inst.shortcutControllers : new SkillTouchButtonController[0];
            // ボタンが足りなければ作る
            if (_skillButtons.Length < controllers.Length)
            {
                // Example: the prefab has 2 buttons and there are 4 controllers. Two more are
                // made, named SkillTouchButton3 and SkillTouchButton4, under the skill area.
                List<SkillTouchButton> buttons = new List<SkillTouchButton>(_skillButtons);
                GameObject prefab = Resources.Load<GameObject>(SkillButtonResourcePath);
                while (buttons.Count < controllers.Length)
                {
                    GameObject buttonObject = Instantiate(prefab);
                    buttonObject.name = "SkillTouchButton" + (buttons.Count + 1);
                    buttonObject.transform.SetParent(_skill.transform, false);
                    buttons.Add(buttonObject.GetComponent<SkillTouchButton>());
                }
                _skillButtons = buttons.ToArray();
            }
            for (int i = 0; i < controllers.Length; ++i)
            {
                // the i-th button presses ShortCut(i + 1), as the player reads the i-th controller's button
                _skillButtons[i].SetButtonType((TouchButtonManager.ButtonType)(i + 1));
                // Extra buttons beyond the controller count keep their old wiring and type.
                controllers[i].RegistEvent(_skillButtons[i]);
            }
            // the mini map hears of each character the field's managers add
            if (SceneManager.inst != null)
            {
                // These listeners are only added when a scene manager exists. UnregistEvent checks
                // the same condition, so the two stay in step.
                SceneManager.mobManager.onAdd.AddListener(_miniMap.OnAddMob);
                SceneManager.opcManager.onAdd.AddListener(_miniMap.OnAddOPC);
                SceneManager.npcManager.onAdd.AddListener(_miniMap.OnAddNPC);
            }
            // the chat area's fixed chat bars, set again when the messages are edited, greyed while a remark waits
            FixedChatMessageList messages = GameSystem.inst.fixedChatMessageList;
            if (messages.datas == null)
            {
                // The list is loaded on demand, the first time the bars need it.
                messages.LoadAllSettings();
            }
            SetFixedChatBars(messages.datas);
            // The same method first builds the bars and later rebuilds them on each edit. Remark
            // changes only recolour the bars.
            messages.onEdited.AddListener(SetFixedChatBars);
            _fixedChatManager.onRemarkChanged.AddListener(SetFixedChatBarsEnable);
        }

        void Update()
        {
            // Driving the manager from this Update is what fires onRemarkChanged, so the greying
            // only changes while this panel is active.
            _fixedChatManager.Update();
        }

        void SetFixedChatBars(FixedMessagePair[] messages)
        {
            GameObject prefab = Resources.Load<GameObject>(FixedChatBarResourcePath);
            // Bars are only ever added, never removed. If the list shrinks, the extra bars keep
            // their old text.
            while (_fixedChatBars.Count < messages.Length)
            {
                GameObject barObject = Instantiate(prefab);
                barObject.name = "FixedChatBar" + (_fixedChatBars.Count + 1);
                barObject.transform.SetParent(_chat.transform, false);
                FixedChatBar bar = barObject.GetComponent<FixedChatBar>();
                // The index is copied into a local so each lambda keeps its own bar number instead
                // of the loop's final count.
                int index = _fixedChatBars.Count;
                // The stamp is read from GameSystem's current list when the bar is clicked, not
                // from the array given here.
                bar.onClick.AddListener(b => _fixedChatManager.Remark(b.FixedString, GameSystem.inst.fixedChatMessageList.datas[index].stampId));
                _fixedChatBars.Add(bar);
            }
            for (int i = 0; i < messages.Length; ++i)
            {
                // Bars are numbered from 1, so messages[0] appears as bar 1.
                _fixedChatBars[i].SetInfo(i + 1, messages[i].message);
            }
            // New bars start in the manager's current state, so a bar made while a remark waits
            // starts grey.
            SetFixedChatBarsEnable(_fixedChatManager.remarkEnable);
        }

        void SetFixedChatBarsEnable(bool enable)
        {
            foreach (FixedChatBar bar in _fixedChatBars)
            {
                if (enable)
                {
                    bar.SetWhiteColor();
                }
                else
                {
                    bar.SetGreyColor();
                }
            }
        }

        public void UnregistEvent()
        {
            SkillTouchButtonController[] controllers = ShortCutManager.m_inst != null ? ShortCutManager.m_inst.shortcutControllers : new SkillTouchButtonController[0];
            // The loop stops at the shorter of the two arrays, so a controller without a button is
            // skipped.
            for (int i = 0; i < controllers.Length && i < _skillButtons.Length; ++i)
            {
                controllers[i].UnRegistEvent(_skillButtons[i]);
            }
            if (SceneManager.inst != null)
            {
                SceneManager.mobManager.onAdd.RemoveListener(_miniMap.OnAddMob);
                SceneManager.opcManager.onAdd.RemoveListener(_miniMap.OnAddOPC);
                SceneManager.npcManager.onAdd.RemoveListener(_miniMap.OnAddNPC);
            }
            // These are the same method groups RegistEvent added. Removing them unhooks the edit
            // and remark listeners.
            GameSystem.inst.fixedChatMessageList.onEdited.RemoveListener(SetFixedChatBars);
            _fixedChatManager.onRemarkChanged.RemoveListener(SetFixedChatBarsEnable);
        }

        public void UpdateSetting(MainUISetting setting)
        {
            this.setting = setting;
        }

        public void UpdateMap(GameObject mapObject)
        {
            // A null map is ignored, so the mini map keeps showing the last map it read.
            if (mapObject != null)
            {
                _miniMap.OnUpdateMap(mapObject);
            }
        }

        public void UpdateChannel(int? channel)
        {
            this.channel = channel;
            _channelText.text = channel.HasValue ? channel.Value.ToString() : string.Empty;
        }

        public void UpdateField(FieldElement element)
        {
            field = element;
            // A null field clears the label.
            _fieldText.text = element != null ? element.field_jname : string.Empty;
        }

        public void SetMainMenuGuideFocus(object parameter)
        {
            SetMainMenuGuideFocus(parameter, null);
        }

        public void SetMainMenuGuideFocus(object parameter, Action callBack)
        {
            // Only one focus exists at a time. A new call replaces the parameter and drops the
            // earlier callback without running it.
            guideFocus = parameter;
            _guideCallBack = callBack;
            _guideFocus.SetActive(true);
        }

        public void SetShortcutMenuGuideFocus(object parameter)
        {
            // Both shortcut overloads go through the main-menu path, so they share the same focus
            // object and callback.
            SetMainMenuGuideFocus(parameter, null);
        }

        public void SetShortcutMenuGuideFocus(object parameter, Action callBack)
        {
            SetMainMenuGuideFocus(parameter, callBack);
        }

        public void DestroyGuideFocus()
        {
            guideFocus = null;
            _guideFocus.SetActive(false);
            // The callback is taken out and cleared before it runs. If it sets a new focus, that
            // new callback survives and is not run twice.
            Action callBack = _guideCallBack;
            _guideCallBack = null;
            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>メインメニューのボタンを mask のビットで出す（i 番目の子がビット i）</summary>
        public void SetMainMenuVisible(byte mask)
        {
            // A byte mask reaches only children 0 to 7; any later child is always hidden by it.
            _mainMenuMask = mask;
            SetChildrenVisible(_mainMenu.transform, mask);
        }

        public void SetSubMenuVisible(int pageIndex, int mask)
        {
            _subMenuMasks[pageIndex] = mask;
            // The mask is stored even when the page does not exist and is not applied until this
            // method is called again.
            if (pageIndex < _menu.transform.childCount)
            {
                SetChildrenVisible(_menu.transform.GetChild(pageIndex), mask);
            }
        }

        public void SetShopMenuVisible(int mask)
        {
            _shopMenuMask = mask;
            SetChildrenVisible(_shortcutMenu.transform, mask);
        }

        static void SetChildrenVisible(Transform parent, int mask)
        {
            // Bit i controls child i, capped at 32 bits. Example: mask 5 (binary 101) shows
            // children 0 and 2 and hides child 1. Children past 31 are left as they are.
            for (int i = 0; i < parent.childCount && i < 32; ++i)
            {
                parent.GetChild(i).gameObject.SetActive((mask & (1 << i)) != 0);
            }
        }

        /// <summary>
        /// Any kind other than PARTY_JOIN controls the accept button.
        /// </summary>
        public void SetPartyButtonActive(MainMenuExec.UIManagerKind kind, bool value)
        {
            (kind == MainMenuExec.UIManagerKind.PARTY_JOIN ? _partyJoinButton : _partyAcceptButton).SetActive(value);
        }

        public GameObject GetFirstFocusObject()
        {
            // The first skill button is preferred, and the main menu is the fallback when there
            // are none.
            return _skillButtons.Length > 0 ? _skillButtons[0].gameObject : _mainMenu.gameObject;
        }
    }
}
