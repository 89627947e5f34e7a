/*
 * A yes/no dialog whose title, two messages, frame text and button captions all come from the
 * caller; the answer is reported through a single bool callback. Yes reports true, while No and
 * the back key report false, and in every case the dialog then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRebirthWindow : UiPanelControl {
	
	[SerializeField] private UILabel	m_TitleLabel = null;
	[SerializeField] private UILabel	m_Msg1Label = null;
	[SerializeField] private UILabel	m_Msg2Label = null;
	[SerializeField] private UILabel	m_FrameLabel = null;
	[SerializeField] private UILabel	m_YesButtonLabel = null;
	[SerializeField] private UILabel	m_NoButtonLabel = null;
	[SerializeField] private BoxCollider	m_Col = null;
	[SerializeField] private UISprite	m_YesButtonSprite = null;
	[SerializeField] private BoxCollider	m_YesButtonCol = null;

	private	bool	m_IsClickDisable = false;
	private	bool	m_YesDisable = false;

	/// <summary>
	/// Invoked without a null check on every answer, so Create must be given a non-null callback.
	/// </summary>
	private System.Action<bool>	m_Result;
	
	public static GuildGuardianRebirthWindow Create(
		System.Action<bool>	result,
		string				title,
		string				msg1,
		string				msg2,
		string				frameMsg,
		string				yes,
		string				no,
		bool yesDisable ) {
		GuildGuardianRebirthWindow	window =
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRebirthWindow")
						 .GetComponent<GuildGuardianRebirthWindow>();
		window.m_Result = result;
		window.m_YesDisable = yesDisable;
		
		window.m_TitleLabel.text		 = title;
		window.m_Msg1Label.text			 = msg1;
		window.m_Msg2Label.text			 = msg2;
		window.m_FrameLabel.text		 = frameMsg;
		window.m_YesButtonLabel.text	 = yes;
		window.m_NoButtonLabel.text		 = no;
		
		return window;
	}
	protected override void Awake() {
		base.Awake();

		m_Col.size = new Vector3( GameSystemBase.UIRootWidth *2, GameSystemBase.UIRootHeight *2, 1.0f );

		// Moves the dialog to z = -600 in units scaled by its world z-scale; for example, a
		// z-scale of 0.002 puts it at -1.2 world units.
		Vector3	pos = gameObject.transform.position;
		pos.z = -600.0f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}

	private void	Delete() {
		Destroy( gameObject );
	}
	private IEnumerator Start() {
		// Start runs after Create has set m_YesDisable (Awake runs while the prefab is made, before it).
		if( m_YesDisable ) {
			m_YesButtonCol.enabled   = false;
			m_YesButtonSprite.color = new Color32( 121, 121, 121, 255 );
			m_YesButtonLabel.color   = new Color32( 121, 121, 121, 255 );
		}
		var focusList = new List<GameObject> {
			m_YesButtonLabel.transform.parent.gameObject,
			m_NoButtonLabel.transform.parent.gameObject
        };
        UIFocusableComponent.CreateAndSetFocus( focusList.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, gameObject );
        yield break;
	}

	public override void OnBackKey()
	{
		if( m_IsClickDisable == false ) {
			m_Result( false );
			Delete();
		}
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		if( m_IsClickDisable == false ) {
			StartCoroutine( OnClickTask(component) );
		}
	}

	/// <summary>
	/// Once Yes or No is handled, clicks stay locked for the rest of the dialog's life. Any other
	/// named child unlocks them again and does nothing. The callback runs before Destroy, so the
	/// caller gets the answer while the dialog still exists.
	/// </summary>
	private IEnumerator	OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;

		switch( component.name ) {
			case "NoButton":
				m_Result( false );
				Delete();
				yield break;
			case "YesButton":
				m_Result( true );
				Delete();
				yield break;
			default:
				m_IsClickDisable = false;
				yield break;
		}
	}
}
