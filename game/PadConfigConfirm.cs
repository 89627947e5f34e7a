/*
 * Confirmation dialog that waits for the next pad press after a function has been chosen, then
 * rebinds that function to it. When the dialog is enabled, it requests key-pad focus and starts a
 * coroutine that polls PadController.inst.firstInputButtonID once per frame. When a non-negative
 * ID decodes to a controller button or trigger, PadInput.ExchangeAxesMap is asked to reassign
 * selFunction. If it succeeds, the axes and button it reports go to Owner.ChangeButtonText. The
 * dialog then shows the pressed button's symbol, waits one frame and closes through
 * Owner.enableConfirm, which also resets selFunction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
/** パッド再設定確認ダイアログ制御クラス
 *  もう一度ボタンを押させて上書きするか否か
 */
//=============================================================================
public class PadConfigConfirm : MonoBehaviour
{
	OptionPadConfigWindow owner;
	/// <summary>
	/// The options window that opened this dialog. Closing clears its enableConfirm flag, and
	/// rebinding results are sent to it.
	/// </summary>
	public OptionPadConfigWindow Owner { get {	return owner; }	set { owner = value; } }
	
	UILabel buttonName;
	UILabel curText;
	UILabel explainText;
	UILabel titleText;
	
	//押下待ち対象情報
	PadInput.Axes sel_function = PadInput.Axes.None;	//選択されたボタン
	string func_name;			//ボタンの役割
	
	/// <summary>
	/// Tolerates a missing label: reading returns an empty string and writing does nothing.
	/// </summary>
	public string curButtonText {	
		get { return (null == buttonName) ? string.Empty : buttonName.text; }
		set { if (null != buttonName) buttonName.text = value; }
	}
	/// <summary>
	/// The function waiting to be rebound. It is reset to None whenever the dialog closes, so it
	/// must be assigned again before each reuse.
	/// </summary>
	public PadInput.Axes selFunction { get { return sel_function; } set { sel_function = value; } }
	/// <summary>
	/// Write-only. A non-empty function name is inserted into the localized prompt format. Null or
	/// empty input leaves the previous explanation unchanged.
	/// </summary>
	public string curFuncText { set { if (string.IsNullOrEmpty(value) == false) explainText.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Pad_Config_Message_Pre), value); } }
	
	//==================================================================================
    //-------------------------------------------------------------------------
	void Awake()
	{
		//前に出す対象のオブジェクトの取得
		explainText = transform.Find("explainLabel").GetComponent<UILabel>();
		// Children are found by these exact names. Find returns null for a missing one, and
		// GetComponent then fails.
		buttonName = transform.Find("buttonNameLabel").GetComponent<UILabel>();
		curText = transform.Find("curTextLabel").GetComponent<UILabel>();
		titleText = transform.Find("TitleLabel").GetComponent<UILabel>();
		
		// The explanation and button name start empty. The fixed labels get their localized text
		// once, here.
		explainText.text = string.Empty;
		buttonName.text = string.Empty;
		curText.text = StringTable.GetStringTable( StringTable.TableData.Window_Field_Now_Button );
		titleText.text = StringTable.GetStringTable( StringTable.TableData.Pad_Config_Title );
		
		// Awake runs before OnEnable, so focusCom already exists when OnEnable requests focus.
		SetFocus();
	}

	//-------------------------------------------------------------------------
	public void OnClick()
	{
		// A click closes the dialog the same way a captured press does, but without any rebinding.
		close_window();
	}
	private void close_window()
	{
		// Closing is handed to the owner through enableConfirm. Resetting selFunction keeps a
		// later opening from reusing a stale choice.
		Owner.enableConfirm = false;
		selFunction = PadInput.Axes.None;
	}
    //-------------------------------------------------------------------------
    UIFocusableComponent focusCom;
    private void SetFocus()
    {
        // The array is empty, so the focus component is created for this dialog object with no
        // child targets.
        GameObject[] obj_list = new GameObject[]
        {	
        };
        focusCom = UIFocusableComponent.CreateAndSetFocus( obj_list, UIFocusableComponent.OperationMode.KEY_PAD_INPUT, this.gameObject );
    }
    //==================================================================================
    private void OnEnable()
    {
        // Each enable requests focus again and starts a new polling coroutine. OnDisable releases
        // the focus.
        UIFocusManager.RequestFocus(focusCom);
		StartCoroutine(RegistTask());
    }
    //-------------------------------------------------------------------------
    IEnumerator RegistTask()
    {
        // The first poll comes one frame after enabling, so input from the enabling frame is not
        // read.
        yield return null;

        int firstInputButtonID;
        // -1 cast to each enum serves as a no-button value until a press is decoded.
        ControllerButtons buttonType = unchecked((ControllerButtons)(-1));
        ControllerAnalogTriggers analogTriggerType = unchecked((ControllerAnalogTriggers)(-1));
        PadInput.Axes buttonConfigAxes = PadInput.Axes.None;
        
        while (true)
        {
            // A negative ID is treated as no press, and the loop polls again next frame.
            firstInputButtonID = PadController.inst.firstInputButtonID;
            if (0 <= firstInputButtonID)
            {
                buttonType = unchecked((ControllerButtons)(-1));
			    analogTriggerType = unchecked((ControllerAnalogTriggers)(-1));
                buttonConfigAxes = PadInput.Axes.None;

                ControllerButtons button;
                // An ID that cannot be converted to a button or trigger is ignored, and polling
                // continues.
                if (PadController.inst.ButtonID2Controller(firstInputButtonID, out button, out analogTriggerType))
                {
				    // Only a successful exchange relabels the owner's rows. The dialog closes
				    // either way.
				    if( PadInput.ExchangeAxesMap(selFunction, button, analogTriggerType, out buttonConfigAxes, out buttonType ))
				    {
					    Owner.ChangeButtonText(buttonConfigAxes, buttonType);
				    }

				    //上書き前の機能に割り当てられていたボタンのラベル切り替え
					if ( null != buttonName )
					{
						buttonName.text = PadController.inst.ButtonID2SymbolString(firstInputButtonID);
					}

                    // The updated symbol gets one frame on screen before the dialog closes. The
                    // break then ends the coroutine.
                    yield return null;
                    close_window();
                    break;
                }
            }
            yield return null;
        }
    }
    //------------------------------------------------------------------------
    private void OnDisable()
    {
        // Pairs with the focus request made in OnEnable.
        UIFocusManager.RemoveFocus(focusCom);
    }
}
