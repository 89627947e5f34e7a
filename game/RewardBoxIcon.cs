/*
 * A single reward box icon: the prefab's Awake stores it in inst, and IconCreate places it on the
 * NGUI center anchor near the top left. IconDelete destroys it and clears inst. Clicking opens the
 * temporary item window and hides the return home dialog. ShakeStart runs a tween for SHAKE_TIME
 * seconds, then Update stops it and resets the rotation.
 */
using System;
using UnityEngine;

//****************************************************
//宝箱情報アイコン
//****************************************************
public class RewardBoxIcon : MonoBehaviour {
	[NonSerialized] public static RewardBoxIcon inst;

	private const float SHAKE_TIME = 0.6f; //揺れるエフェクトの時間
	private float shakeStartTime;

	[SerializeField] private UILabel _nameLabel;
	public UILabel nameLabel{
		get{ return this._nameLabel;	}
	}

	[SerializeField] private UISprite _iconSprite;
	public UISprite iconSprite{
		get{ return this._iconSprite;	}
	}

    [SerializeField] private UITweener _shakeTween;
	private UITweener shakeTween{
		get{ return this._shakeTween; }
	}

	public enum IconType{
		RewardBoxShow,
		RewardBoxUI,
	};
	private RewardBoxIcon.IconType type = RewardBoxIcon.IconType.RewardBoxShow;

	// アイコンを作る
	public static RewardBoxIcon IconCreate()
	{
		// Returns null when an icon already exists, so callers must handle null.
		if( inst ){
			return null;
		}

		GameObject prefab = (GameObject)Resources.Load( "ui/MenuIcon/RewardBoxIcon" );
		GameObject setObj = GameObject.Instantiate( prefab );
		RewardBoxIcon icon = setObj.GetComponent<RewardBoxIcon>();
		Vector3 objScale = icon.iconSprite.transform.localScale;
		setObj.transform.SetParent( UIManager.AnchorCenter.transform, false );
		// Position is measured from the center, e.g. root width 1280 and sprite scale 80 give x =
		// -640 + 40 + 20 = -580.
		setObj.transform.localPosition = new Vector3( -GameSystemBase.UIRootWidth*0.5f + (objScale.x*0.5f) + 20,	//20 = <左>からのマージン.
													  GameSystemBase.UIRootHeight*0.5f - (objScale.y*0.5f) - 310,		//310 = <上>からのマージン.
													  30 );

		return icon;
	}

	// アイコンを削除する
	public static void IconDelete()
	{
		if( inst ){
			GameObject.Destroy( inst.gameObject );
			inst = null;
		}
	}

	void Awake()
	{
		inst = this;
		this.shakeTween.enabled = false;
		this.type = RewardBoxIcon.IconType.RewardBoxShow;
		this.nameLabel.text = string.Empty;
	}

	void OnClick()
	{
		TemporaryItemWindow.Create( (res)=>{} );

		ReturnHomePointDialog returnHomeDialog = NetManager.inst.returnHomeDialog;
		if( returnHomeDialog != null )
		{
			returnHomeDialog.SetDialogVisible( false );
		}
	}

	// アイコンのオンオフ
	public static void IconOnOff( bool enable )
	{
		if( inst == null ){
			return;
		}
		inst.gameObject.SetActive( enable );
	}

	public void ShakeStart()
	{
		if (this.shakeTween.enabled)
		{
			return;
		}
		// Holds the moment the shake ends, which is now plus 0.6 s; a call during a running shake
		// returns early, so the shake is not extended.
		shakeStartTime = Time.time + SHAKE_TIME;
		this.shakeTween.enabled = true;
	}

    void Update()
	{
		if (this.shakeTween.enabled && Time.time > shakeStartTime)
		{
			this.shakeTween.enabled = false;
			// Resets whatever rotation the tween had reached when it was stopped.
			transform.localRotation = Quaternion.identity;
		}
	}
}
