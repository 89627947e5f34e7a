/*
 * Shows a wait-layer window offering two sign-in choices, registering a new account or calling up
 * an existing one, and lets a coroutine wait for the player's pick. ShowWindow creates the panel,
 * attaches the caller's two callbacks and then yields until the window object is destroyed. Each
 * button runs at most its matching callback and then destroys the window. Close and back destroy
 * it without any callback, so the waiting coroutine ends in every case.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class SelectSignInWindow : UGUI.UIPanel
{
    [SerializeField]
    private Text _titleLabel;

    [SerializeField]
    private Text _messageLabel;

    [SerializeField]
    private Text _registButtonLabel;

    [SerializeField]
    private Text _callingButtonLabel;

    [SerializeField]
    private Text _cautionLabel;

    /// <summary>
    /// The labels are read through virtual properties, so a subclass can supply other Text
    /// components for Awake to fill.
    /// </summary>
    protected virtual Text titleLabel
    {
        get
        {
            return this._titleLabel;
        }
    }

    protected virtual Text messageLabel
    {
        get
        {
            return this._messageLabel;
        }
    }

    protected virtual Text registButtonLabel
    {
        get
        {
            return this._registButtonLabel;
        }
    }

    protected virtual Text callingButtonLabel
    {
        get
        {
            return this._callingButtonLabel;
        }
    }

    protected virtual Text cautionLabel
    {
        get
        {
            return this._cautionLabel;
        }
    }

    protected virtual event Action onSelectRegist;

    protected virtual event Action onSelectCalling;

    private static SelectSignInWindow Create()
    {
        return UIUtil.CreateUI<SelectSignInWindow>("ui/Inheriting/SelectSignInWindow", CanvasManager.Layer.UI_CANVAS_4_WAIT_WINDOW);
    }

    public static IEnumerator ShowWindow(Action onSelectRegist, Action onSelectCalling)
    {
        SelectSignInWindow window = Create();
        window.onSelectRegist += onSelectRegist;
        window.onSelectCalling += onSelectCalling;
        // A destroyed UnityEngine.Object compares as false, so this waits until a button or the
        // back key destroys the window.
        yield return new UnityEngine.WaitWhile(() => window);
    }

    public void OnCloseButton()
    {
        OnBackKey();
    }

    public void OnRegistButton()
    {
        if (this.onSelectRegist != null)
        {
            this.onSelectRegist();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public void OnCallAccountButton()
    {
        if (this.onSelectCalling != null)
        {
            this.onSelectCalling();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Returns true to report the back key as handled.
    /// </summary>
    public override bool OnBackKey()
    {
        UnityEngine.Object.Destroy(base.gameObject);
        return true;
    }

    protected void Awake()
    {
        this.titleLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI5);
        this.messageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI6);
        this.registButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI8);
        this.callingButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI9);
        this.cautionLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI10);
    }
}
