/*
 * Stamp picker popup. Awake creates one OptionStampSelectBar per unlocked stamp from a template
 * and registers the bars plus the close button for focus. Init stores a result callback,
 * highlights the current stamp and shows the window. Clicking a bar selects its stamp and closes,
 * while the close button or back key closes without changing the selection. On Close the callback
 * receives the selected element, and the window is deactivated rather than destroyed, so Init can
 * reopen it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionStampSelectWindow : UiPanelControl
{
    [SerializeField]
    private GameObject _closeButton;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _descriptionLabel;
    [SerializeField]
    private UILabel _closeButtonLabel;
    [SerializeField]
    private OptionStampSelectBar _imagePrefab;

    private GameObject closeButton { get { return this._closeButton; } }
    private UILabel titleLabel { get { return this._titleLabel; } }
    private UILabel descriptionLabel { get { return this._descriptionLabel; } }
    private UILabel closeButtonLabel { get { return this._closeButtonLabel; } }
    private OptionStampSelectBar imagePrefab { get { return this._imagePrefab; } }

    private OptionStampSelectBar[] bars { get; set; }
    
    private StampElement selectedElement { get; set; }
    private Action<StampElement> resulAction { get; set; }

    public static OptionStampSelectWindow Create()
    {
        // Without a later Init, resulAction stays null and Close reports nothing.
        return CommonApiBase.CreateUi("ui/OptionWindow/OptionStampSelectWindow", true).GetComponent<OptionStampSelectWindow>();
    }

    protected override void Awake()
    {
        base.Awake();
        List<GameObject> focusableList = new List<GameObject>();

        this.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHOICE_STAMP);
        this.descriptionLabel.text = StringTable.GetStringTable(StringTable.TableData.STAMP_QUOTA_SETTING);
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);

        int[] unlockedList = GameSystem.inst.stampUserData.GetUnlockList();
        // Bars are clones of imagePrefab placed under its parent, in GetUnlockList order. The
        // template itself is not in bars, so Select never touches it.
        this.bars = new OptionStampSelectBar[unlockedList.Length];
        for (int i = 0; i < unlockedList.Length; i++)
        {
            OptionStampSelectBar instance = bars[i] = UnityEngine.Object.Instantiate(imagePrefab, imagePrefab.transform.parent);
            instance.selected = false;
            instance.element = GlobalResources.GLOBAL_RESOURCES.stampData.Find(unlockedList[i]);
            instance.gameObject.SetActive(true);
            // UiComponentControl makes each clone report clicks to OnChildClick, where the
            // OptionStampSelectBar on the clicked object identifies the stamp.
            instance.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            focusableList.Add(instance.gameObject);
        }

        focusableList.Add(this.closeButton);

        //UI初期化後にフォーカスを利用可能にする
        UIFocusableComponent.CreateAndSetFocus(focusableList.ToArray(), UIFocusableComponent.OperationMode.FREE, this.gameObject);
    }

    public override void OnBackKey()
    {
        Close();
    }

    public override void OnChildClick(GameObject component)
    {
        if (component == this.closeButton)
        {
            Close();
            return;
        }
        var bar = component.GetComponent<OptionStampSelectBar>();
        if (bar)
        {
            Select(bar.element);
        }
        // Any other clicked object also closes the window, reporting whatever is currently
        // selected.
        Close();
        return;
    }

    private void Close()
    {
        // selectedElement is cleared after the callback, so a second Close without a new Init
        // reports null. The callback itself is kept.
        if (this.resulAction != null)
        {
            this.resulAction(this.selectedElement);
            this.selectedElement = null;
        }
        this.gameObject.SetActive(false);
    }

    public void Init(Action<StampElement> resulAction, StampElement nowSelect)
    {
        this.resulAction = resulAction;
        this.Select(nowSelect);
        this.gameObject.SetActive(true);
    }

    private void Select(StampElement selectElement)
    {
        for (int i = 0; i < this.bars.Length; i++)
        {
            var bar = this.bars[i];
            // Compares each bar's element with the selection using ==. A null selection, or one
            // that no bar holds, leaves every bar unselected, yet selectedElement still takes that
            // value.
            bar.selected = selectElement != null && bar.element == selectElement;
        }
        this.selectedElement = selectElement;
    }
}
