/*
 * Opens a help topic's URL in the paid shop web view on the System layer and attaches this
 * component to that window to keep a reference to it. Whenever the window reports a result, the
 * caller's callback receives true.
 */
using UnityEngine;
using System;
using UGUI;

public class HelpContentExec : MonoBehaviour
{
	private PaidShop.PaidShopWebViewWindow webviewWindow ;
    public static HelpContentExec Create(Action<bool> res, HelpBookElement ele)
    {
		return Create(res, ele.url);
	}
	
	public static HelpContentExec Create(Action<bool> res, string url)
	{
		var webviewWindow = PaidShop.PaidShopWebViewWindow.LoginWebShop(url, UGUI.CanvasManager.Layer.System);
		var content = webviewWindow.gameObject.AddComponent<HelpContentExec>();
		content.webviewWindow = webviewWindow;
		
		webviewWindow.resultAction = () =>
		{
			res(true);
		};

        return content;
    }
}
