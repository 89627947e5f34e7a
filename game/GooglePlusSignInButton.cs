/*
 * Sign-in toggle button that shows the sign-in state through its sprite and shows or hides the
 * achievement and leaderboard buttons. It refreshes on every sign-in event and after logout, and a
 * click either starts login behind a connecting dialog or logs out.
 */
using UnityEngine;
using System.Collections;

public class GooglePlusSignInButton : MonoBehaviour {
	/// <summary>
	/// Index 0 is the signed-out sprite, index 1 the signed-in one.
	/// </summary>
	static readonly string[] googlePlusSpriteName = new string[]{"ic_play_games_badge_white", "ic_play_games_badge_green"};
	
	GooglePlayGameServicesUtil.GooglePlusSignInHandler googlePlusSignInHandler;
	
	bool isLoginDisplaying = false;
	[SerializeField]
	GameObject achieveButton;
	[SerializeField]
	GameObject leaderboardButton;
	
	void Awake(){
		googlePlusSignInHandler = delegate(bool result) { 
			RefreshGooglePlusButton(); 
		};
		GooglePlayGameServicesUtil.googlePlusSignInEvent += googlePlusSignInHandler;
		// Forces the displayed state to signed out first, so the refresh that follows starts from
		// a known sprite.
		UpdateSprite(false);
		RefreshGooglePlusButton();
	}
	
	public void RefreshGooglePlusButton(){
		bool isLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		if(isLoginDisplaying != isLogin){
			UpdateSprite(isLogin);
		}
		UpdateSubButtons();
	}
	
	void UpdateSubButtons(){
		if(achieveButton != null){
			// Sub-buttons are shown only while this button is active in the hierarchy and displays
			// signed in.
			CommonUtilBase.SetActiveRecursively(achieveButton, gameObject.activeInHierarchy && isLoginDisplaying);
		}
		if(leaderboardButton != null){
			CommonUtilBase.SetActiveRecursively(leaderboardButton, gameObject.activeInHierarchy && isLoginDisplaying);
		}
	}
	
	void UpdateSprite(bool isLogin){
		isLoginDisplaying = isLogin;
		UISprite sprite = GetComponent<UISprite>();
		if(isLogin){
			sprite.spriteName = googlePlusSpriteName[1];
		}else{
			sprite.spriteName = googlePlusSpriteName[0];
		}
	}
	
	void OnClick() {
		bool isLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		if(!isLogin){
			// Runs on GameSystem.inst, so the login wait and dialog cleanup continue even if this
			// button is destroyed meanwhile.
			GameSystem.inst.StartCoroutine(LoginTask());
		}else{
			GooglePlayGameServicesUtil.LogoutGooglePlus();
			RefreshGooglePlusButton();
		}
    }
	
	IEnumerator LoginTask(){
		CommonUtilBase.CreateConnectDialog();
		yield return GooglePlayGameServicesUtil.LoginGooglePlusTask();
		CommonUtilBase.DeleteConnectDialog();
	}
	
	void OnDestroy() {
		GooglePlayGameServicesUtil.googlePlusSignInEvent -= googlePlusSignInHandler;
		Destroy(achieveButton);
		Destroy(leaderboardButton);
	}
}
