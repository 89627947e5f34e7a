/*
 * The window that shows a page of the game's web site (the web shop, contact, information, help,
 * registration). CreateAndOpenWebView opens url (with the web API parameters, when given) and
 * LoginWebShop opens a path of the web API host. No web view exists here: the page is handed to
 * the device's browser (Application.OpenURL), and the window stays open until its close button or
 * the back key closes it. While it is open the game's billing is running, as the shop's pages
 * buy through it: it starts with the window, receipts still unpaid are settled, and it ends with
 * the window. resultAction runs when the window closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	public class PaidShopWebViewWindow : UGUI.UIPanel
	{
		public const string ResourcePath = "UGUI/PaidShopWebViewWindow";

		[SerializeField]
		private Button _closeButton;

		/// <summary>閉じた時に呼ばれる</summary>
		public System.Action resultAction;

		/// <summary>表示中のページ</summary>
		public string URL { get; private set; }

		/// <summary>ページを表示中か</summary>
		public bool IsOpenWebView { get; private set; }

		/// <summary>Web API のホストの path を開く</summary>
		public static PaidShopWebViewWindow LoginWebShop(string path, CanvasManager.Layer layer)
		{
			string url = (path.StartsWith("http://") || path.StartsWith("https://")) ? path : "http://" + GameConstants.WebAPIHttpHost + path;
			return CreateAndOpenWebView(url, null, layer);
		}

		/// <summary>url を開く（param は Web API のパラメータ）</summary>
		public static PaidShopWebViewWindow CreateAndOpenWebView(string url, string param, CanvasManager.Layer layer)
		{
			PaidShopWebViewWindow window = UIUtil.CreatePanelUI<PaidShopWebViewWindow>(ResourcePath, layer);
			window.Open(string.IsNullOrEmpty(param) ? url : url + (url.Contains("?") ? "&" : "?") + param);
			return window;
		}

		private void Open(string url)
		{
			URL = url;
			IsOpenWebView = true;
			_closeButton.onClick.AddListener(Close);
			Application.OpenURL(url);
			StartCoroutine(BillingTask());
		}

		// 表示中は課金処理を動かしておき、未処理のレシートは消化する
		private IEnumerator BillingTask()
		{
			bool initialized = false;
			yield return BillingUtil.InitBilling(result => initialized = result, this);
			while (initialized && IsOpenWebView)
			{
				if (BillingUtil.ExistUnpaidReceipt())
				{
					yield return BillingUtil.RequestConsumeAllTask(fail_count => { });
				}
				yield return null;
			}
		}

		public void Close()
		{
			if (!IsOpenWebView)
			{
				return;
			}
			IsOpenWebView = false;
			BillingUtil.CloseBilling();
			if (resultAction != null)
			{
				resultAction();
			}
			Destroy(gameObject);
		}

		public override bool OnBackKey()
		{
			Close();
			return true;
		}
	}
}
