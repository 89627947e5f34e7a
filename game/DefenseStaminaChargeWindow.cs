/*
 * Runs the defense stamina recovery panel. Awake fills the fixed labels from the string table and
 * sets focus. A controller then pushes in the remaining stamina through SetStatus and the chosen
 * item through SetItem. Button presses are not handled here; they are raised as three
 * parameterless events (select, charge, back) that the controller subscribes to, and the device
 * back key raises the same event as the back button. Focus moves vertically through select, charge
 * and back, and starts on back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;


public class DefenseStaminaChargeWindow : UiPanelControl {
  #region inspector

  [SerializeField]
	private UILabel                         _titleLabel                         = null;
  [SerializeField]
	private UILabel                         _staminaRemainLabel                 = null;
  [SerializeField]
	private UILabel                         _staminaDescLabel                   = null;
  [SerializeField]
  private UILabel                         _descLabel                          = null;
  [SerializeField]
  private UILabel                         _tapToSelectLabel                   = null;
  [SerializeField]
  private UILabel                         _itemNameLabel                      = null;
  [SerializeField]
  private UILabel                         _itemCountLabel                     = null;
  [SerializeField]
  private UILabel                         _chargeButtonLabel                  = null;
  [SerializeField]
  private UILabel                         _backButtonLabel                    = null;

  [SerializeField]
	private GameObject                      _selectButton                       = null;
  [SerializeField]
  private GameObject                      _chargeButton                       = null;
  [SerializeField]
	private GameObject                      _backButton                         = null;

  [SerializeField]
  private GameObject                      _selectRoot                         = null;
  /// <summary>
  /// Shown in place of selectRoot when no item is selected; after SetItem exactly one of the two
  /// roots is active.
  /// </summary>
  [SerializeField]
  private GameObject                      _nonSeletRoot                       = null;
  [SerializeField]
  private UISprite                        _itemSprite                         = null;
  #endregion

  #region properties

  /// <summary>
  /// The events are created with the component, so the public getters never return null and a
  /// controller can subscribe as soon as it has the component.
  /// </summary>
  private ClickEvent                      _onClickSelect                      = new ClickEvent();
  private ClickEvent                      _onClickCharge                      = new ClickEvent();
  private ClickEvent                      _onClickBack                        = new ClickEvent();


  private UILabel                         titleLabel                          { get { return _titleLabel; } }
  private UILabel                         staminaRemainLabel                  { get { return _staminaRemainLabel; } }
  private UILabel                         staminaDescLabel                    { get { return _staminaDescLabel; } }
  private UILabel                         descLabel                           { get { return _descLabel; } }
  private UILabel                         tapToSelectLabel                    { get { return _tapToSelectLabel; } }
  private UILabel                         itemNameLabel                       { get { return _itemNameLabel; } }
  private UILabel                         itemCountLabel                      { get { return _itemCountLabel; } }
  private UILabel                         chargeButtonLabel                   { get { return _chargeButtonLabel; } }
  private UILabel                         backButtonLabel                     { get { return _backButtonLabel; } }
  private GameObject                      selectButton                        { get { return _selectButton; } }
  private GameObject                      chargeButton                        { get { return _chargeButton; } }
  private GameObject                      backButton                          { get { return _backButton; } }

  public ClickEvent                       onClickSelect                       { get { return _onClickSelect; } }
  public ClickEvent                       onClickCharge                       { get { return _onClickCharge; } }
  public ClickEvent                       onClickBack                         { get { return _onClickBack; } }

  private GameObject                      selectRoot                          { get { return _selectRoot; } }
  private GameObject                      nonSeletRoot                        { get { return _nonSeletRoot; } }
  private UISprite                        itemSprite                          { get { return _itemSprite; } }
  #endregion
  #region MonoBehaviour

  protected override void Awake () {
    base.Awake();

    titleLabel.text = StringTable.GetStringTable(StringTable.TableData.Co00_DefenseStaminaRecover);
    staminaDescLabel.text = StringTable.GetStringTable(StringTable.TableData.T0020_Text_Stamina);
    tapToSelectLabel.text = StringTable.GetStringTable(StringTable.TableData.T0021_Text_Tap_To_Select);
    chargeButtonLabel.text  = StringTable.GetStringTable(StringTable.TableData.Co71C2_Defense_RecoverStamina_Recover);
    backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Co56_YesNoWindow_Dialog_No);

    // Runs after the labels are filled, so the focus component is built over a window that is
    // already populated.
    SetFocus();
  }
  #endregion
  #region callback

  /// <summary>
  /// Matches the clicked object by reference against the serialized buttons; a click on any other
  /// child raises nothing.
  /// </summary>
  public override void OnChildClick(GameObject component) {
    if (component == selectButton) {
      onClickSelect.Invoke();
    }
    else if(component == chargeButton) {
      onClickCharge.Invoke();
    }
    else if (component == backButton) {
      onClickBack.Invoke();
    }
  }


  /// <summary>
  /// Routes the back key through the same event as the back button, so the controller closes the
  /// panel the same way for both.
  /// </summary>
  public override void OnBackKey() {
    onClickBack.Invoke();
  }
  #endregion
  #region public

  /// <summary>
  /// A null bag and a bag whose itemNo has no itemData entry are both treated as no selection. In
  /// that case nonSeletRoot is shown, and the name and sprite keep whatever they last held while
  /// hidden.
  /// </summary>
  public void SetItem(InventoryListResponsePacket.Bag? item) {
    var data = item != null ? GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo) : null;
    var isSelect = data != null;

    selectRoot.SetActive(isSelect);
    nonSeletRoot.SetActive(!isSelect);

    if (isSelect) {
      itemNameLabel.text = data.jpName;
      // A bag's count is not shown here, so any earlier text in the count label is cleared.
      itemCountLabel.text = string.Empty;
      AtlasResources.inst.SetItemSpriteAtlas(itemSprite, data.iconPath);
    }
  }


  public void SetStatus(DefenseStatusGetResponse packet) {
    // The string-table format receives packet.stamina as its only argument; no other field of the
    // packet is read here.
    staminaRemainLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Co71C1_Defense_RecoverStamina_Remain), packet.stamina);
  }
  #endregion
  #region private

  private void SetFocus() {
    var focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Vertical, gameObject);
		// The back button gets the initial focus, so an accidental confirm press cancels instead
		// of charging.
		focus.SelectObject(backButton, false);
  }


  /// <summary>
  /// The list order sets the vertical navigation order: select, then charge, then back.
  /// </summary>
  private List<GameObject> GetFocusObjList() {
    var result = new List<GameObject>();
    result.Add(selectButton);
    result.Add(chargeButton);
    result.Add(backButton);
    return result;
  }
  #endregion

  /// <summary>
  /// A plain parameterless UnityEvent, given its own type so it can be exposed as a field type.
  /// </summary>
  public class ClickEvent : UnityEvent {
  }
}
