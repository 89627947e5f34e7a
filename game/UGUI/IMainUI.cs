/*
 * Main screen UI contract. It has boolean switches for each panel and paired create and destroy
 * calls for the exit button, event icons and PvP panel. Update calls take settings, map, channel
 * and field, and further methods control guide focus and menu masks.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
    public interface IMainUI
    {
        bool active { get; set; }
        bool visible { get; set; }
        bool pvpPanelActive { get; set; }
        bool menuActive { get; set; }
        bool shortcutMenuActive { get; set; }
        bool mainMenuActive { get; set; }
        bool chatActive { get; set; }
        bool skillActive { get; set; }
        bool stickActive { get; set; }
        bool touchScreenActive { get; set; }

        bool controlPadEnable { get; set; }
        bool portraitEnable { get; set; }

        bool exitButtonExist { get; }

        void CreateExitButton(string label, UnityEngine.Events.UnityAction clickAction);
        void DestroyExitButton();

        void RegistEventIcon(EventIconGridType gridType, GameObject icon);
        void DestroyEventIcon();

        void RegistPvpPanel(GameObject panel);
        void DestroyPvpPanel();

        /// <summary>
        /// Returns a nullable Vector2, so callers must handle a null result.
        /// </summary>
        Vector2? GetMenuIconScreenPosition(MenuIconDatas.IconKind type);

        void CheckMenuButtonEnable(); // メニューボタンの表示状態を更新する。

        void RegistEvent();
        void UnregistEvent();

        void UpdateSetting(MainUISetting setting);
        void UpdateMap(GameObject mapObject);
        /// <summary>
        /// The channel parameter is nullable, so null is a valid argument.
        /// </summary>
        void UpdateChannel(int? channel);
        void UpdateField(FieldElement element);

        void SetMainMenuGuideFocus(object parameter);
        /// <summary>
        /// Both guide focus setters also have an overload that takes a System.Action callBack.
        /// </summary>
        void SetMainMenuGuideFocus(object parameter, System.Action callBack);
        void SetShortcutMenuGuideFocus(object parameter);
        void SetShortcutMenuGuideFocus(object parameter, System.Action callBack);
        void DestroyGuideFocus();

        /// <summary>
        /// The main menu mask is a byte, so it holds at most eight bits, while the sub and shop
        /// masks are ints.
        /// </summary>
        void SetMainMenuVisible(byte mask);
        void SetSubMenuVisible(int pageIndex, int mask);
        void SetShopMenuVisible(int mask);

        void SetPartyButtonActive(MainMenuExec.UIManagerKind kind, bool value);

        GameObject GetFirstFocusObject();
    }
}
