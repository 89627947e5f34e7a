/*
 * Drawer that slides the menu icon panel open and shut, mirroring the toggle button's image to
 * show the direction. The content's parent object is activated before opening and deactivated
 * after closing. The tweeners of both the content and its parent drive the animation. In classic
 * mode, SetSetting hides the toggle button and opens the drawer at once, and isCloseable then
 * stays false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
public class MenuIconDrawerControl : DrawerControl
{
    [SerializeField]
    private Image _buttonImage = null;
    private Image buttonImage { get { return _buttonImage; } }

    /// <summary>
    /// クラシックタブ？
    /// </summary>
    private bool isClassicType
    {
        get;
        set;
    }

	/// <summary>
	/// 閉じれる状態か
	/// </summary>
	public bool isCloseable { get { return !isClassicType && isOpen; } }

    /// <summary>
    /// Disable時
    /// </summary>
    private void OnDisable()
    {
        if (!isClassicType)
        {
            //開いている途中や開いている時に非表示になると、操作ができなくなり
            //閉じることもできないので閉じる
            if(isOpen || animationing)
            {
                CloseImmediate();
            }
        }
    }

    /// <summary>
    /// クローズ開始時
    /// </summary>
    protected override void OnCloseStart()
    {
        LayoutRebuilder.MarkLayoutForRebuild(UIExtension.RectTransform(this));

        base.OnCloseStart();
    }

    /// <summary>
    /// クローズ終了時
    /// </summary>
    protected override void OnCloseFinish()
    {
        base.OnCloseFinish();

        // A scale x of 1 is the closed look. OnOpenFinish sets -1, flipping the image
        // horizontally.
        buttonImage.transform.SetLocalScaleX(1.0f);
        contentPanel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// オープン開始時
    /// </summary>
    protected override void OnOpenStart()
    {
        // The parent must be active before the base starts opening, since its Tweener is one of
        // the drawer tweens.
        contentPanel.transform.parent.gameObject.SetActive(true);
        base.OnOpenStart();
    }

    /// <summary>
    /// オープン終了時
    /// </summary>
    protected override void OnOpenFinish()
    {
        base.OnOpenFinish();
        buttonImage.transform.SetLocalScaleX(-1.0f);
    }

    public override void OpenImmediate()
    {
        // Same activation as OnOpenStart, because the immediate path still needs the content's
        // parent shown.
        contentPanel.transform.parent.gameObject.SetActive(true);

        base.OpenImmediate();
    }

    protected override uTools.Tweener[] GetDrawerTweens()
    {
        // The content panel's tweener comes first, then its parent's. The parent is the object
        // that the open and close hooks toggle.
        return new uTools.Tweener[]{
            contentPanel.GetComponent<uTools.Tweener>(),
            contentPanel.transform.parent.GetComponent<uTools.Tweener>(),
        };
    }

    public void SetSetting(bool isClassicType)
    {
        this.isClassicType = isClassicType;

        // With the toggle button hidden in classic mode, the user has no way to close the drawer.
        button.gameObject.SetActive(!isClassicType);

        if(isClassicType)
        {
            OpenImmediate();
        }
    }
}
}
