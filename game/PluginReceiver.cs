/*
 * Singleton scene object that receives string messages and turns them into sign-in results and
 * screen orientation changes.
 */
using UnityEngine;

// プラグインから呼ばれる内容
public class PluginReceiver : MonoBehaviour
{
    public static PluginReceiver Create()
    {
        // Creates the object only once and keeps it across scene loads; later calls return the
        // same instance.
        if (inst == null) {
            var go = new GameObject("PluginReceiver", typeof(PluginReceiver));
            DontDestroyOnLoad(go);
            inst = go.GetComponent<PluginReceiver>();
        }
        return inst;
    }

	public void GooglePlusSignInListener(string result)
	{
		// Convert.ToBoolean accepts only true or false text, ignoring case, and throws on anything
		// else.
		var ret = System.Convert.ToBoolean(result);
		GooglePlayGameServicesUtil.GooglePlusSignInListener(ret);
	}

	/**
	 * 画面の向きを設定するメソッド
	 */
	private void SetScreenRotation(string message)
	{
		int rotation = 1;

		// A failed parse sets rotation to 0, so unreadable text selects LandscapeLeft; only 1
		// selects AutoRotation.
		int.TryParse(message, out rotation);

		if( rotation == 1 ) {
        	Screen.orientation = ScreenOrientation.AutoRotation;
		} else {
       		Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}

    private static PluginReceiver inst = null;
}
