/*
 * Wraps the limited-time event icon prefab. Create loads the prefab through UIUtil.CreateUI, sets
 * its sprite from the "shop_event" atlas and sets its label from the string table. The owner then
 * adds click handlers through OnCllickFunc, which hands out the button's own onClick event.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 期間限定イベントアイコン.
/// </summary>
public class PickupEventListIcon : UiPanelControl
{
    [SerializeField]
    private UGUI.AtlasImage _iconSprite = null;
    [SerializeField]
    private UnityEngine.UI.Text _limitTimeLabel = null;
    [SerializeField]
    private UnityEngine.UI.Button _button = null;

    /// <summary>
    /// アトラスイメージ.
    /// </summary>
    public UGUI.AtlasImage iconSprite
    {
        get { return this._iconSprite; }
    }

    /// <summary>
    /// 開催中ラベル.
    /// </summary>
    public UnityEngine.UI.Text limitTimeLabel
    {
        get { return this._limitTimeLabel; }
    }

    /// <summary>
    /// ボタンイベント.
    /// </summary>
    private UnityEngine.UI.Button  button
    {
        get { return this._button; }
    }
    public UnityEngine.UI.Button.ButtonClickedEvent OnCllickFunc
    {
        // Listeners added through this stay on the button itself, so they go away only with the
        // button.
        get { return this.button.onClick; }
    }

    /// <summary>
    /// 生成.
    /// </summary>
    public static PickupEventListIcon Create()
    {
        var object_name = "ui/PickupEventListWindow/PickupEventListIcon";
        var ui = UGUI.UIUtil.CreateUI<PickupEventListIcon>(object_name);

        AtlasResources.inst.SetMainSpriteAtlas(ui.iconSprite, "shop_event");
        ui.limitTimeLabel.text = StringTable.GetStringTable(StringTable.EVENT, 13);  // 開催中
        return ui;
    }
}
