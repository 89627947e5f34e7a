/*
 * Achievement button: on click, signs the player in first if needed, then opens the achievements
 * screen only if a player is signed in afterwards.
 */
using UnityEngine;
using System.Collections;

public class GooglePlusAchieveButton : MonoBehaviour {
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
			GooglePlayGameServicesUtil.ShowAchievements();
		}
	}
}
