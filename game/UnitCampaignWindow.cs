/*
 * Lists unit campaigns as a column of clickable bars and shows the selected campaign's title,
 * detail text, apply button and URL button beside them. SetElements fills a pool of bars from the
 * data array, growing it when needed and hiding spare bars. SetDetailElement marks the bar holding
 * the given data as selected and fills or clears the right side. Bar clicks go to onClickBar, and
 * button clicks go to onClickUrl, onClickApply and onClickClose. These are invoked without null
 * checks, so they must be assigned first, and onClickBar must be set before bars are created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitCampaignWindow : UiPanelControl {
    [SerializeField] private UILabel _leftTitleLabel;
    [SerializeField] private UILabel _rightTitleLabel;
    [SerializeField] private UILabel _urlButtonLabel;
    [SerializeField] private UILabel _applyButtonLabel;
    [SerializeField] private UILabel _closeButtonLabel;
    [SerializeField] private UIDraggablePanel _detailPanel;
    [SerializeField] private UILabel _detailLabel;
    [SerializeField] private GameObject _urlButton;
    [SerializeField] private GameObject _applyButton;
    [SerializeField] private GameObject _closeButton;
    [SerializeField] private BoxCollider _applyButtonCollider;
    [SerializeField] private UISprite _applyButtonSprite;
    [SerializeField] private UIGrid _barRoot;
    /// <summary>
    /// Grey used for both the label and the sprite of the apply button when it is disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    private UILabel leftTitleLabel { get { return this._leftTitleLabel; }}
    private UILabel rightTitleLabel { get { return this._rightTitleLabel; }}
    private UILabel urlButtonLabel { get { return this._urlButtonLabel; }}
    private UILabel applyButtonLabel { get { return this._applyButtonLabel; }}
    private UILabel closeButtonLabel { get { return this._closeButtonLabel; }}
    private UIDraggablePanel detailPanel { get { return this._detailPanel; }}
    private UILabel detailLabel { get { return this._detailLabel; }}
    private GameObject urlButton { get { return this._urlButton; }}
    private GameObject applyButton { get { return this._applyButton; }}
    private GameObject closeButton { get { return this._closeButton; }}
    private BoxCollider applyButtonCollider { get { return this._applyButtonCollider; }}
    private UISprite applyButtonSprite { get { return this._applyButtonSprite; }}
    private UIGrid barRoot { get { return this._barRoot; }}
    public virtual Action onClickUrl { get; set; }
    public virtual Action onClickApply { get; set; }
    public virtual Action onClickClose { get; set; }
    /// <summary>
    /// Each bar gets a copy of this delegate when it is created, so reassigning it later does not
    /// reach bars that already exist.
    /// </summary>
    public virtual Action<UnitCampaignControl.UnitCampaignBarData> onClickBar { get; set; } 
    /// <summary>
    /// The pool only grows. Bars past the current data count are deactivated, never destroyed.
    /// </summary>
    private List<UnitCampaignBar> barList { get; set; }
    private UIFocusableComponent focusCom { get; set; }
    
    protected override void Awake() {
        this.barList = new List<UnitCampaignBar>();
        
        base.Awake();

        this.leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5780);
        this.applyButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5781);
        this.urlButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5782);
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_CLOSE);
        
        // The apply and URL buttons stay hidden until SetDetailElement receives a campaign.
        this.SetButtonsActive(false);
    }

    /// <summary>
    /// Only the three buttons are handled here; bars report their clicks through their own onClick.
    /// </summary>
    public override void OnChildClick(GameObject component) {
        if (component == this.closeButton) {
            this.onClickClose();
        } else if (component == this.urlButton) {
            this.onClickUrl();
        } else if (component == this.applyButton) {
            this.onClickApply();
        }
    }

    public override void OnBackKey() { this.onClickClose(); }

    public void SetElements(UnitCampaignControl.UnitCampaignBarData[] datas) {
        // With no campaigns, one bar is kept as an empty, unselected row, any other bars are
        // hidden, and the detail side is cleared.
        if (datas.Length == 0) {
            if (this.barList.Count == 0) {
                this.CreateBars(1);
            }
            // Clearing bar 0's data means the SetDetailElement(null) call below can match no bar,
            // so every bar ends unselected.
            this.barList[0].data = null;
            this.barList[0].NonSelect();
            for (var i = 1; i < this.barList.Count; i++) {
                this.barList[i].gameObject.SetActive(false);
            }
            this.rightTitleLabel.text = string.Empty;
            this.detailLabel.text = string.Empty;
            this.SetDetailElement(null);
            return;
        }
        
        // Example: 5 campaigns and 3 pooled bars give 2 new bars. 2 campaigns and 3 bars give -1,
        // so none are created and the third bar is hidden.
        var createBarCount = datas.Length - this.barList.Count;
        if (createBarCount > 0) {
            this.CreateBars(createBarCount);
        }
        
        for (var i = 0; i < this.barList.Count; i++) {
            if (datas.Length > i) {
                this.barList[i].data = datas[i];
                this.barList[i].gameObject.SetActive(true);
                // Every visible bar starts unselected. This branch leaves the detail side as it
                // was, so the caller selects through SetDetailElement.
                this.barList[i].NonSelect();
            } else {
                this.barList[i].gameObject.SetActive(false);
            }
        }

        // Asks the NGUI grid to lay its children out again now that bars may have been shown or
        // hidden.
        this.barRoot.repositionNow = true;        
    }

    public void SetDetailElement(UnitCampaignControl.UnitCampaignBarData data) {
        for (var i = 0; i < this.barList.Count; i++) {
            // Matching is by reference, so only the bar holding this exact data object is
            // selected.
            if (data != null && data == this.barList[i].data) {
                this.barList[i].Select();
            } else {
                this.barList[i].NonSelect();
            }
        }
        
        if (data == null) {
            this.SetButtonsActive(false);
            this.SetApplyButtonActive(false);
            this.rightTitleLabel.text = string.Empty;
            this.detailLabel.text = string.Empty;
            return;
        }
        
        this.SetButtonsActive(true);
        // The apply button is disabled only when another player has already applied. It stays
        // enabled when nobody has applied or when the applicant is the local player.
        if (data.isApplied && data.appliedPlayerNo != NetManager.inst.mainPlayer.playerNo) {
            this.SetApplyButtonActive(false);
        } else {
            this.SetApplyButtonActive(true);
        }
        this.rightTitleLabel.text = data.element.name;
        this.detailLabel.text = UnitCampaignControl.CreateDetailText(data);
        // Returns the draggable detail panel to its start position, so new text does not open at
        // the previous scroll offset.
        this.detailPanel.ResetPosition();
    }

    private void SetApplyButtonActive(bool isActive) {
        // Disabling the collider is what stops clicks. The colors and the alternate label text
        // only show that state.
        this.applyButtonCollider.enabled = isActive;
        if (isActive) {
            this.applyButtonLabel.color = Color.yellow;
            this.applyButtonSprite.color = Color.white;
            this.applyButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5781);
        } else {
            this.applyButtonLabel.color = OFF_BUTTON_COLOR;
            this.applyButtonSprite.color = OFF_BUTTON_COLOR;
            this.applyButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5790);
        }        
    }
    
    private void CreateBars(int createCount) {
        // The prefab is loaded once per call. Each copy is parented with worldPositionStays false,
        // so it keeps its prefab-local layout under the grid.
        var barObj = (GameObject)Resources.Load("ui/UnitCampaign/UnitCampaignBar");
        for (var i = 0; i < createCount; i ++) {
            var barObjIns = Instantiate(barObj);
            barObjIns.transform.SetParent(this.barRoot.transform, false);
            var bar = barObjIns.GetComponent<UnitCampaignBar>();
            bar.onClick = this.onClickBar;
            this.barList.Add(bar);
        }
    }

    public void SetButtonsActive(bool isActive) {
        this.applyButton.gameObject.SetActive(isActive);
        this.urlButton.gameObject.SetActive(isActive);
    }

    public void SetFocus() {
        // Focus order is the bars, then close, apply and URL. The list is built now, so bars
        // created later are not focusable. Cancel moves focus to the close button instead of
        // closing.
        this.focusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Horizontal, this.gameObject);
        this.focusCom.onCancelKeyAction = () => {
            this.focusCom.SelectObject(this.closeButton, false);
        };
    }
    private List<GameObject> GetFocusObjList() {
        var list = new List<GameObject>();
        for (var i = 0; i < this.barList.Count; i++) {
            list.Add(this.barList[i].gameObject);
        }
        list.Add(this.closeButton.gameObject);
        list.Add(this.applyButton.gameObject);
        list.Add(this.urlButton.gameObject);
        return list;
    }
}
