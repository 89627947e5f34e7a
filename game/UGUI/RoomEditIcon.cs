/*
 * Room edit button built from a UI resource path and labelled with the menu icon name of its kind,
 * with a fixed sprite. A click runs the same MenuIconExec action as a menu icon of that kind,
 * unless the player is dead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
public class RoomEditIcon : MonoBehaviour
{
    [SerializeField]
    private AtlasImage _image = null;
    private AtlasImage image { get { return _image; } }

    [SerializeField]
    private Text _label = null;
    private Text label { get { return _label; } }

    [SerializeField]
    private Button _button = null;
    private Button button { get { return _button; } }

    /// <summary>
    /// アイコン種別
    /// </summary>
    public MenuIconDatas.IconKind type { get; private set; }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static RoomEditIcon Create(MenuIconDatas.IconKind type)
    {
        var result  = UIUtil.CreateUI<RoomEditIcon>("UGUI/MyRoom/RoomEditIcon", null);
        // type must be set before use, since the click action reads it.
        result.type = type;
        //アイコン名の変更
        result.label.text = UIUtil.GetModifiedMessage(MenuIcon.GetIconName(type));
        AtlasResources.inst.SetMainSpriteAtlas(result.image, "gr_housing");
        return result;
    }

    /// <summary>
    /// 起動時の処理
    /// </summary>
    private void Awake()
    {
        // ClickAction reads type only when a click fires, so it uses the value that Create assigns
        // after instantiation.
        button.onClick.AddListener(ClickAction);
    }

    /// <summary>
    /// ボタンがクリックされたとき
    /// </summary>
    private void ClickAction()
    {
        if (PlayerController.inst.IsDead)
        {
            return;
        }
        // The false argument matches the menu icon panel's call for the same kind.
        MenuIconExec.IconClickAction(type, false);
    }
}
}
