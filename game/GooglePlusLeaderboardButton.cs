/*
 * Leaderboard button: on click, runs sign-in when no player is signed in, and opens the
 * leaderboards screen only once a player is signed in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GooglePlusLeaderboardButton : MonoBehaviour {
	void OnClick() {
		StartCoroutine(OnClickTask());
    }
	
	IEnumerator OnClickTask(){
		bool isLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		if(!isLogin){
			yield return GooglePlayGameServicesUtil.LoginGooglePlusTask();
			isLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		}
		if(isLogin){
			GooglePlayGameServicesUtil.ShowAllLeaderboards();
		}
	}
}
