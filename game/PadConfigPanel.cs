/*
 * Panel of the pad-configuration options that lists each function with its current button and
 * starts rebinding. Clicking a row does three things: it stores the row's PadInput.Axes in
 * curFunction, keeps that row's key label and function label, and sets Owner.enableConfirm. After
 * a rebinding, ChangeText rewrites one remappable row's key label, and UpdateButtonText refreshes
 * every label. SetText fills key labels with button symbols from PadController.inst or fixed
 * localized strings, and fills row labels with function names. Focus covers the panel's
 * BoxCollider objects ordered top to bottom. A ChangeFocus press while this panel holds focus asks
 * the owner to switch panels.
 */
using System.Collections.Generic;
using UnityEngine;

/**	パッド設定panel class
 *
 */
public class PadConfigPanel : UiPanelControl
{
	private OptionPadConfigWindow owner;
    /// <summary>
    /// Set only by OnChildClick, so keyText can be used only after a row has been clicked.
    /// </summary>
    private UILabel clickKeyLabel;       // クリックキー
	/// <summary>
	/// The clicked row's child named "Label". curFuncText returns its text, or an empty string
	/// before any click.
	/// </summary>
	private UILabel selectButtonLabel;   // 選択アクションボタン
	private UILabel buttonName;
	private UILabel curText;
	private UILabel explainText;
	
	public OptionPadConfigWindow Owner { get { return owner; } set { owner = value; } }
	public UIFocusableComponent FocusCom { get { return focusCom; } }
    
    //-------------------------------------------------------------------------
	private PadInput.Axes cur_function = PadInput.Axes.Accept;
	/// <summary>
	/// Starts as Accept. Movement and camera rows have empty cases below, so clicking them keeps
	/// the previous value.
	/// </summary>
	public PadInput.Axes curFunction { get { return cur_function; } private set { cur_function = value; } }
	/// <summary>
	/// Row object names act as keys: each remappable row maps to its function.
	/// </summary>
	public override void OnChildClick(GameObject _button_obj)
	{
		switch(_button_obj.name)
		{
			//本体画面
			case "b01_submit":	curFunction = PadInput.Axes.Accept; break;
			case "b02_cancel":	curFunction = PadInput.Axes.Pause;	break;
			case "b03_menu":		curFunction = PadInput.Axes.Menu;	break;
			case "m01_move_up":		break;
			case "m02_move_right":	break;
			case "m03_move_down":		break;
			case "m04_move_left":		break;
			case "c01_zoom_in":		break;
			case "c02_zoom_out":		break;
			case "c03_move_up":		break;
			case "c04_move_right":	break;
			case "c05_move_down":		break;
			case "c06_move_left":		break;
			case "s01_change":		curFunction = PadInput.Axes.ActionPause;	break;	//アクションボタン引退ボタンに割り当て
			case "s02_shortcut1":		curFunction = PadInput.Axes.Talk;			break;
			case "s03_shortcut2":		curFunction = PadInput.Axes.ActionRB;		break;
			case "s04_shortcut3":		curFunction = PadInput.Axes.ActionRT;		break;
			case "s05_shortcut4":		curFunction = PadInput.Axes.ActionLB;		break;
			case "s06_shortcut5":		curFunction = PadInput.Axes.ActionLT;		break;
			case "s07_shortcut6":		curFunction = PadInput.Axes.ActionChange;	break;
		}
		
		//キーラベルの保持
		string str = _button_obj.name.Substring( 0, 4 ) + "keyLabel";
		// The key label's name is built from the row name's first four characters. For example,
		// "s02_shortcut1" gives "s02_" + "keyLabel" = "s02_keyLabel". A row name shorter than four
		// characters makes Substring throw.
		clickKeyLabel = transform.Find( str ).GetComponent<UILabel>();
		selectButtonLabel = _button_obj.transform.Find( "Label" ).GetComponent<UILabel>();
		// Every click sets enableConfirm, including clicks on movement and camera rows, which
		// leave curFunction unchanged.
		Owner.enableConfirm = true;
	}
	
    //-------------------------------------------------------------------------
	public string keyText { get { return clickKeyLabel.text; } set { if ( string.IsNullOrEmpty( value ) == false ) clickKeyLabel.text = value; } }
	/// <summary>
	/// Returns an empty string until a row has been clicked.
	/// </summary>
	public string curFuncText { get { return ( null == selectButtonLabel ) ? string.Empty : selectButtonLabel.text; } }
	
	UIFocusableComponent focusCom;
	
	//==================================================================================
    protected override void Awake()
    {
    	// The base setup runs first. Then the labels are filled and the focus list is built from
    	// the colliders.
    	base.Awake();
        SetText();
        SetFocusCom();
    }

    //-------------------------------------------------------------------------
    private void Update()
    {
        // The panel-switch input is checked every frame while the panel is active.
        CheckLeftInput();
    }
    //-------------------------------------------------------------------------
    private void SetFocusCom()
    {
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                UIFocusableComponent.OperationMode.KEY_PAD_INPUT, this.gameObject);
        // Default left/right moves are turned off for this list. Panel switching is handled by
        // CheckLeftInput.
        focusCom.disableDefaultLRMove = true;
    }
    //-------------------------------------------------------------------------
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        List<BoxCollider> boxColliderList = new List<BoxCollider>();
        // GetComponentsInChildren without arguments skips inactive objects, so only active
        // colliders, this object's included, become focus targets.
        boxColliderList.AddRange(transform.GetComponentsInChildren<BoxCollider>());
        // Sorting by descending localPosition.y puts the highest row first. The difference is cast
        // to int, so rows less than one unit apart compare equal. For example, y 10.6 and 10.2
        // give (int)0.4 = 0. Each localPosition is relative to its own parent.
        boxColliderList.Sort((BoxCollider a, BoxCollider b) => { return (int)(b.transform.localPosition.y - a.transform.localPosition.y); });

        foreach (BoxCollider boxCollider in boxColliderList)
        {
            list.Add(boxCollider.gameObject);
        }

        return list;
    }
    //-------------------------------------------------------------------------
    public void ChangeFocus()
    {
        // Focus cannot be requested before Awake has created the component.
        if (focusCom == null)
        {
            return;
        }

        UIFocusManager.RequestFocus( focusCom );
        //一番上をforcusすると汎用エラー
        focusCom.SelectReset();
    }
    //---------------------------------------------------
    //1P/2PのL/RでFocus対象のパネル切り替え
    private void CheckLeftInput()
    {
        if (PadInput.GetButtonDown(PadInput.Axes.ChangeFocus))
        {
            // Only the panel whose focus component is current reacts, so a panel without focus
            // ignores the press.
            if ( UIFocusManager.NowFocusComponent == focusCom )
            {
                Owner.ChangeFocus();
            }
        }
    }
    //-------------------------------------------------------------------------
    //ボタンのアサインを変更できるものだけ対象
    public bool ChangeText( PadInput.Axes _func, ControllerButtons _button )
    {
        // lab_str is the row prefix. The row is found as prefix + "_keyLabel", the same names
        // SetText fills. For example, ActionRB gives "s03_keyLabel". Returning false means no
        // label was changed.
        string lab_str = string.Empty;
		//アサイン変更対象
		switch(_func)
		{
			//本体画面
			case PadInput.Axes.Accept:		lab_str = "b01"; break;							//決定
			case PadInput.Axes.Pause:		lab_str = "b02"; break;							//キャンセル
			case PadInput.Axes.Menu:		lab_str = "b03"; break;							//メニュー
            case PadInput.Axes.ActionPause: lab_str = "s01"; break;		//変更(アクションボタン引退)
            case PadInput.Axes.Talk:		lab_str = "s02"; break;		//shortcut1
            case PadInput.Axes.ActionRB:	lab_str = "s03"; break;		//shortcut2
            case PadInput.Axes.ActionRT:	lab_str = "s04"; break;		//shortcut3
            case PadInput.Axes.ActionLB:	lab_str = "s05"; break;		//shortcut4
            case PadInput.Axes.ActionLT:	lab_str = "s06"; break;		//shortcut5
            case PadInput.Axes.ActionChange:lab_str = "s07"; break;		//shortcut6
			case PadInput.Axes.ViewPointChange :	return false;							//カメラ変更はデフォルトで変更していないのでカメラ変えるような移動　（早期RTって言われてた）
            default: return false;	//デフォルトだったら、Chageが実行されたにも関わらず、OptionPadConfig 側で　pad_key_config.ChangeButtonMap( _func, _button );が機能せずデフォルトに戻らない状態、とかなった
		}
		
		UILabel label = transform.Find(lab_str + "_keyLabel").GetComponent<UILabel>();
		// The text comes from the function's current binding through Axes2String. It shows
		// whatever mapping PadInput holds at this moment.
		label.text = Axes2String(_func);

		return true;
    }
    //------------------------------------------------------------------------------------
    private string Axes2String( PadInput.Axes _axes )
    {
        // Converts a function to its button ID, then the ID to its display symbol.
        return PadController.inst.ButtonID2SymbolString( PadInput.Axes2ButtonID(_axes) );
    }
    //----------------
    public void UpdateButtonText()
    {
        SetText();
    }
    
    /// <summary>
    /// Set when SetText finds no active labels, so OnEnable can try again.
    /// </summary>
    private bool b_is_deactive_set_text = false;
    
    private void SetText()
    {
		// Only active labels are collected, so labels under inactive children are left for a later
		// call.
		UILabel[] labels = transform.GetComponentsInChildren<UILabel>();
		b_is_deactive_set_text = ( 0 == labels.Length );
		foreach( UILabel label in labels )
		{
			string setText = string.Empty;
			// First pass, on key-label names. The b and s rows get the bound button's symbol. The
			// m and c rows all get Pad_Config_Skip_Up formatted with 1.
			switch(label.gameObject.name)
			{
				case "b01_keyLabel":		setText = Axes2String( PadInput.Axes.Accept );		break;
				case "b02_keyLabel" :		setText = Axes2String( PadInput.Axes.Pause );		break;
				case "b03_keyLabel" :		setText = Axes2String( PadInput.Axes.Menu );		break;
				case "m01_keyLabel":		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;
				case "m02_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );	break;
				case "m03_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );	break;
				case "m04_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );	break;
				case "c01_keyLabel":		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );break;
				case "c02_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;
				case "c03_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;
				case "c04_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;
				case "c05_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;
				case "c06_keyLabel" :		setText = string.Format( StringTable.GetStringTable( StringTable.TableData.Pad_Config_Skip_Up ), 1 );		break;

				case "s01_keyLabel":		setText = Axes2String( PadInput.Axes.ActionPause );		break;
				case "s02_keyLabel" :		setText = Axes2String( PadInput.Axes.Talk );			break;
				case "s03_keyLabel" :		setText = Axes2String( PadInput.Axes.ActionRB );		break;
				case "s04_keyLabel" :		setText = Axes2String( PadInput.Axes.ActionRT );		break;
				case "s05_keyLabel" :		setText = Axes2String( PadInput.Axes.ActionLB );		break;
				case "s06_keyLabel" :		setText = Axes2String( PadInput.Axes.ActionLT );		break;
				case "s07_keyLabel" :		setText = Axes2String( PadInput.Axes.ActionChange );	break;
			}
			// Unmatched labels go to a second switch on the parent's name, which supplies the
			// function name. Shortcut rows format their number, 1 to 6. A label matching neither
			// switch is set to an empty string.
			if( setText != string.Empty )
			{
				label.text = setText;
			}
			else
			{
				switch(label.transform.parent.name)
				{
					case "b01_submit":		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Decision );		break;
					case "b02_cancel" :		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Cancel );			break;
					case "b03_menu" :			setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Menu );			break;
					case "m01_move_up":		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Up ) ;			break;
					case "m02_move_right" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Right );			break;
					case "m03_move_down" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Down );			break;
					case "m04_move_left" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Left );			break;
					case "c01_zoom_in":		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Camera_ZoomIn );		break;
					case "c02_zoom_out" :		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Camera_ZoomOut );		break;
					case "c03_move_up" :		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Up );			break;
					case "c04_move_right" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Right);		break;
					case "c05_move_down" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Down );			break;
					case "c06_move_left" :	setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Left );		break;
					case "s01_change":		setText = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_Skip_Change );		break;//アクションボタン引退
					case "s02_shortcut1":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 1);	break;
					case "s03_shortcut2":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 2);	break;
					case "s04_shortcut3":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 3);	break;
					case "s05_shortcut4":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 4);	break;
					case "s06_shortcut5":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 5);	break;
					case "s07_shortcut6":		setText = string.Format(StringTable.GetStringTable( StringTable.TableData.Pad_Config_Common_ShortCut ), 6);	break;
				}
				label.text = setText;
			}
		}
    }
    //--------------------------------
    private void OnEnable()
    {
        // Retries only after an attempt that found no labels, then clears the flag.
        if (b_is_deactive_set_text)
        {
        	SetText();
            b_is_deactive_set_text = false;
        }
    }
}
