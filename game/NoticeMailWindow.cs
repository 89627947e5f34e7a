/*
 * Shows one notice mail and reports back to the caller through a result callback. Create builds
 * the window and calls SetInfo, which fills the labels and appends an optional item-gained line
 * and a date line to the description text. For an unread mail, SetInfo sets m_UnreadFlag and fires
 * a MailGainItemStart request with the mail's group and number. That flag later decides whether
 * closing reports InfoUpdate or Back. Deleting goes through a yes/no dialog and then the
 * DeleteTask coroutine, which hides the window during the request and either reports Update and
 * destroys it, or shows it again on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeMailWindow : UiPanelControl
{
	// Label References
	[SerializeField]
	private UILabel m_TitleLabel;		
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	[SerializeField]
	private UILabel m_AddressTextLabel;
	[SerializeField]
	private UILabel m_SubjectTextLabel;
	
	[SerializeField]
	protected UILabel m_DeleteButtontLabel;
	[SerializeField]
	protected UILabel m_AddressLabel;
	[SerializeField]
	protected UILabel m_SubjectLabel;
	[SerializeField]
	private ItemDescPanel m_DescPanel;	

	protected MailInfo m_MailInfo;
	protected Action<MailMenuWindow.Result> m_Result;

	protected bool	m_UnreadFlag;
	
	protected UIFocusableComponent			m_FocusCom;

	/// <summary>
	/// Use this entry point rather than instantiating the prefab directly, because SetInfo is what
	/// sets m_Result, and the close button and back key both invoke it.
	/// </summary>
	public static NoticeMailWindow Create( Action<MailMenuWindow.Result> res, MailInfo info ) {		
		var win = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/NoticeMailWindow").GetComponent<NoticeMailWindow>();
		win.SetInfo(res, info);
		return win;
	}

	protected override void Awake()
	{
		base.Awake ();
		m_TitleLabel.text = StringTable.GetStringTable ((StringTable.TableData)2565);
		m_DeleteButtontLabel.text = StringTable.GetStringTable ((StringTable.TableData)2566);
		m_CloseButtonLabel.text = StringTable.GetStringTable ((StringTable.TableData)2567);
		m_AddressTextLabel.text = StringTable.GetStringTable ((StringTable.TableData)2568);
		m_SubjectTextLabel.text = StringTable.GetStringTable ((StringTable.TableData)2569);
		
		SetFocus();
	}

	protected virtual void SetInfo(Action<MailMenuWindow.Result> res, MailInfo info)
	{
		this.transform.SetLocalPosZ(0);
		m_Result = res;
		m_MailInfo = info;
		m_AddressLabel.text = m_MailInfo.player_name;
		m_SubjectLabel.text = m_MailInfo.title;
		m_DescPanel.DescText = m_MailInfo.messsage;

		string text = string.Empty;
		//獲得アイテム表示
		if( info.src_append_item_no > 0 && info.appended_item_count <= 0 ){
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.src_append_item_no);
			text += "\n" + string.Format( StringTable.GetStringTable((StringTable.TableData)2587), itemElement.jpName ) + "\n";
		}

		//受取期限
		DateTime time = info.create_time;
		// A default DateTime has Ticks 0, so an unset create_time adds no date line.
		if( time.Ticks > 0 ){
			text += "\n" + StringTable.GetStringTable((StringTable.TableData)2588) + "\n "
			             + time.ToString("yyyy/MM/dd HH:mm") + "\n";
		}

		//メッセージの最後に獲得したアイテムを付加する
		if( text != string.Empty ){
			m_DescPanel.DescText += "\n\n" + text;
		}

		// The flag is set before the request, and the callback ignores the result. Closing
		// therefore reports InfoUpdate even if the request fails.
		if (!m_MailInfo.is_already_read) {
			m_UnreadFlag =true;
			CommonApi.MailGainItemStart (
				(ServerApiResult dst)=>{
					if(GameSystemBase.EnableDebugLog){						
					}
				},
				m_MailInfo.group,
				m_MailInfo.mail_no,
				null,
				true);
		}
	}

	
	/// <summary>
	/// Only a "yes" answer starts DeleteTask; "no" leaves the window as it is.
	/// </summary>
	protected void DeleteExec() {
		YesNoExec.Create(
			(bool res)=>{
				if(res){
					StartCoroutine(DeleteTask());
				}
			},
			StringTable.GetStringTable((StringTable.TableData)2541),
			StringTable.GetStringTable((StringTable.TableData)2554) 
		);
	}	

	private IEnumerator DeleteTask() {
		CommonUtilBase.CreateConnectDialog ();
		// The status starts as SUCCESS, and only DONE counts as deleted, so any other outcome,
		// including an untouched SUCCESS, takes the failure branch.
		ServerApiResult s_res = ServerApiResult.SUCCESS;
		yield return CommonApi.MailDeleteStart (
			(ServerApiResult res) => {
				s_res = res;
			},
			m_MailInfo.group,
			m_MailInfo.mail_no);
		CommonUtilBase.DeleteConnectDialog ();
		// The whole window is hidden while the result dialog shows; the failure branch makes it
		// visible again when that dialog is closed.
		CommonUtilBase.SetActiveRecursively (gameObject, false);

		if (s_res == ServerApiResult.DONE) {
			OkWindowExec.Create (
				(bool res) => {
					// On success the caller is told to refresh its list before this window is
					// destroyed.
					m_Result(MailMenuWindow.Result.Update);
					Destroy (gameObject);
				},
				StringTable.GetStringTable((StringTable.TableData)2555),
				StringTable.GetStringTable((StringTable.TableData)2556)
			);
		} 
		else {
			OkWindowExec.Create (
				(bool res) => {
					CommonUtilBase.SetActiveRecursively (gameObject, true);
				},
				StringTable.GetStringTable((StringTable.TableData)2557),
				StringTable.GetStringTable((StringTable.TableData)2558)
			);
		}
	}
	
	public override void OnChildClick( GameObject component ){
		StartCoroutine(this.OnClickTask(component));
	}
	
	/// <summary>
	/// Dispatches on the clicked child's GameObject name, so these strings must match the prefab's
	/// object names; other names do nothing.
	/// </summary>
	protected virtual IEnumerator OnClickTask(GameObject component) {
		switch(component.name){
		case "DeleteButton":			
			this.DeleteExec();
			break;
		case "CloseButton":		
			if(m_UnreadFlag){
				m_Result(MailMenuWindow.Result.InfoUpdate);
			}else{
				m_Result(MailMenuWindow.Result.Back);
			}
			Destroy(gameObject);
			break;
		}
		yield return null;
	}
	
	/// <summary>
	/// The back key is ignored while OverlayUiPanelControl.isExist is true; otherwise it behaves
	/// like the close button.
	/// </summary>
	public override void OnBackKey ()
	{
		if(OverlayUiPanelControl.isExist){
			return;
		}

		if(m_UnreadFlag){
			m_Result(MailMenuWindow.Result.InfoUpdate);
		}else{
			m_Result(MailMenuWindow.Result.Back);
		}
		Destroy(this.gameObject);
	}       
	
	protected void SetFocus(){
		// Navigation is vertical with the analog stick, over the objects returned by
		// GetFocusObjList.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ANALOGSTICK_VERTICAL,gameObject);
		
		m_FocusCom.onCancelKeyAction = 
			()=>{
				// The cancel key only moves focus to the close button (the parent of its label);
				// it does not close the window.
				m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject,false);
			};
	}       
	
	/// <summary>
	/// The list order sets the focus order: description panel entries first, then delete, then
	/// close.
	/// </summary>
	protected virtual List<GameObject> GetFocusObjList(){
		var objlist = new List<GameObject>();
		objlist.AddRange(m_DescPanel.GetFocusObjList());
		objlist.Add (m_DeleteButtontLabel.transform.parent.gameObject);
		objlist.Add (m_CloseButtonLabel.transform.parent.gameObject);
		return objlist;
		
	}       
}
