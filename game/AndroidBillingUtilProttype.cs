/*
 * Wraps a native Android in-app-billing helper class, reached through AndroidJavaClass, and turns
 * its callback-style calls into coroutines. Each async method creates a
 * NativeStringMessageReciever and passes its name to the native side. It then yields every frame
 * until the receiver has a message, parses that string (an integer result code, optionally
 * followed by ';' and a payload) and hands the result to a caller-supplied Action.
 * PaymentCodeGooglePlay sorts the receipt codes returned by the web server, and gpProductInfos
 * caches store titles with locally configured prices for purchase tracking. The last method posts
 * a purchase receipt to the web API and reports the server's code.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cached product details: the title from the store, plus a currency and a tax-inclusive price
/// taken from GooglePlayProductPriceSetting rather than from the store response.
/// </summary>
public class GPProductInfo
{
	public string productId;
	public string itemName;
	public string itemPriceCurrency;
	public double itemPrice;
	public GPProductInfo(string in_productId, string in_itemName, string in_itemPriceCurrency, double in_itemPrice) {
		productId			= in_productId;
		itemName			= in_itemName;
		itemPriceCurrency	= in_itemPriceCurrency;
		itemPrice			= in_itemPrice;
	}
}
static public class AndroidBillingUtilProttype
{
	/// <summary>
	/// Product cache shared by getProductInfo and GetProductInfoByList. It starts null and is
	/// created on the first lookup, and nothing here removes entries, so each productId is added at
	/// most once.
	/// </summary>
	public static List<GPProductInfo> gpProductInfos;

	// Webサーバーから返されるレシート登録結果コード
	public class PaymentCodeGooglePlay
	{
		//成功
		public static string SUCCESS						 = "00000";

		//エラー
		public static string WEB_SYSTEM_ERROR				 = "10001";
		public static string NON_MEMBER_ERROR				 = "10002";

		//不明なレシート
		public static string UNKNOWN_RECEIPT				 = "20001";
		//レシート情報の登録エラー
		public static string RECIPT_REGISTING_ERROR			 = "20002";
		//サブスクリプション契約が登録できなかった
		public static string SUBSCRIPT_REGISTING_ERROR		 = "20003";
		//コインの登録エラー
		public static string COIN_REGISTING_ERROR			 = "20004";

		public static string INVALID_GARNOREX_ID				 = "30001";
		public static string NON_MEMBER_GARNOREX_ID			 = "30002";
		//DBに存在しないレシート
		public static string NOT_EXIST_RECEIPT_IN_DB		 = "30003";

		//レシート消費済
		public static string RECIPT_DISPOSAL_ERROR			 = "40001";
		//既に発行済みのレシート
		public static string ALREADY_REGISTED_ERROR			 = "40002";
		//取消済
		public static string ALREADY_CANCELED_ERROR			 = "40003";


		/// <summary>
		/// Server-side registration failures (20002 to 20004) that a caller may retry. Codes in
		/// neither array, such as 10001 and 10002, mean the receipt is neither consumed nor
		/// retried.
		/// </summary>
		static string[] needRetryCodes = new string[] {
			RECIPT_REGISTING_ERROR,
			SUBSCRIPT_REGISTING_ERROR,
			COIN_REGISTING_ERROR,
		};
		//この値を返してきた場合は消費する
		static string[] permitConsumeCodes = new string[] {
			SUCCESS,							//成功
			UNKNOWN_RECEIPT,					//不明なレシート
			INVALID_GARNOREX_ID,					//不正なID
			NON_MEMBER_GARNOREX_ID,				//未入会のID
			NOT_EXIST_RECEIPT_IN_DB,			//DBに存在しないレシート
			RECIPT_DISPOSAL_ERROR,				//レシート消費済
			ALREADY_REGISTED_ERROR,				//発行済レシート
			ALREADY_CANCELED_ERROR,				//取消済
		};

		/// <summary>
		/// Membership test by exact string match. Null or empty codes, such as the null reported
		/// when the web request fails, return false.
		/// </summary>
		public static bool IsNeedRetryCode(string code) {
			if(string.IsNullOrEmpty(code)) { return false; }
			return Array.IndexOf(needRetryCodes, code) >= 0;
		}

		//成功時の受け取り
		public static bool IsPermitConsumeCode(string code) {
			// A true result lets RequestConsumeTaskForGoogleplay consume the store purchase and
			// drop it from its pending list; null or empty gives false.
			if(string.IsNullOrEmpty(code)) { return false; }
			return Array.IndexOf(permitConsumeCodes, code) >= 0;
		}
	}

	//商品情報作成
	public static GPProductInfo GetProductInfoByList(string productId) {
		// Creating the list lazily here also guarantees it exists before getProductInfo adds to
		// it.
		if(gpProductInfos == null) {
			gpProductInfos = new List<GPProductInfo>();
		}
		GPProductInfo exist = null;
		// Linear search that returns the first entry whose productId matches exactly, or null if
		// none does.
		foreach(GPProductInfo info in gpProductInfos) {
			if(info.productId == productId) {
				exist = info;
				break;
			}
		}
		return exist;
	}

	//ビリングの処理開始通知
	public static IEnumerator startSetup(Action<int> dst, string base64PublicKey) {
		// The receiver's name is how the native side addresses its reply, so the receiver must
		// exist before the call.
		var reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic("startSetup", reciever.name, base64PublicKey);
		// Polls once per frame with no timeout, so the coroutine waits for as long as no reply
		// arrives.
		while(!reciever.recieved) { yield return null; }

		// The whole reply is one integer; int.Parse throws if it is not numeric, and callers treat
		// 0 as success.
		int result = int.Parse(reciever.message);
		dst(result);
	}

	//プロダクト情報を取得
	public static IEnumerator getProductInfo(string[] productIDs) {
		var reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic("queryInventorySkuAsync", productIDs, reciever.name);
		while(!reciever.recieved) { yield return null; }
		if(GameSystemBase.EnableDebugLog) {
		}
		//message には、成功の場合　"0;{JSON-product-info}"　形式で渡ってくる
		int separat_index = reciever.message.IndexOf(';');
		// The code before the first ';' is the result, and with no ';' the whole message is
		// parsed. For example, "0;[{...}]" gives result 0 and a JSON array starting after the
		// separator.
		int result = int.Parse((separat_index >= 0) ? reciever.message.Substring(0, separat_index) : reciever.message);
		if(result == 0) {
			string info_str = reciever.message.Substring(separat_index+1);
			JSONObject jsonPurchaseInfoS = new JSONObject(info_str);
			// An empty array has nothing to cache; otherwise the productId and title are read from
			// each element.
			if(info_str != "[]") {
				for(int i = 0; i < jsonPurchaseInfoS.list.Count; ++i) {
					JSONObject purchaseInfo = jsonPurchaseInfoS[i];
					string productId = purchaseInfo.GetField("productId").str;
					// Ids already cached are skipped, so repeated queries add no duplicates, and
					// this lookup also creates the list before the Add below.
					if(GetProductInfoByList(productId) == null) {
						string itemName = purchaseInfo.GetField("title").str;
						// Currency and price always come from the local table for Japanese; only
						// the title is taken from the store response.
						LanguageType lang = LanguageType.JAPANESE;
						string itemPriceCurrency = GooglePlayProductPriceSetting.GetCurrencyCode(lang);
						double itemPrice = GooglePlayProductPriceSetting.GetProductPrice(productId, lang);
						GPProductInfo gpInfo = new GPProductInfo(productId, itemName, itemPriceCurrency, itemPrice);
						gpProductInfos.Add(gpInfo);
					}
				}
			}
		}
	}

	//ビリング商品処理
	public static IEnumerator queryInventoryAsync(Action<int, PurchaseObject[]> dst) {
		var reciever_info = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		// First half of a two-phase exchange: the reply is "result;count", telling how many saved
		// purchases the native side holds.
		class_java.CallStatic("getQueryInventoryAsync", reciever_info.name);	//受信PO作成
		while(!reciever_info.recieved) { yield return null; }
		if(GameSystemBase.EnableDebugLog) {
		}
		
		int separat_index = reciever_info.message.IndexOf(';');
		int result = int.Parse((separat_index >= 0) ? reciever_info.message.Substring(0, separat_index) : reciever_info.message);
		// For example, "0;2" gives result 0 and size 2.
		int size = int.Parse((separat_index >= 0) ? reciever_info.message.Substring(separat_index+1) : reciever_info.message);

		NativeStringMessageReciever[] recievers = new NativeStringMessageReciever[size];
		string reciever_names = string.Empty;
		// One receiver per purchase, with their names joined using a trailing ';', e.g. "A;B;", so
		// the native side can send each purchase to its own receiver.
		for(int i = 0; i < size; i++) {	//保存されたインデックスの数ループ受信PO作成し、PO名全部連結1行文字列
			recievers[i] = NativeStringMessageReciever.Create();
			reciever_names += recievers[i].name + ";";
		}
		class_java.CallStatic("queryInventoryAsync", reciever_names);
		// Waits for every receiver in order, even when result is non-zero.
		for(int i = 0; i < size; i++) {
			while (!recievers[i].recieved) { yield return null; }
			if(GameSystemBase.EnableDebugLog) {
			}
		}

		// On a non-zero result, callers get an empty array rather than null.
		PurchaseObject[] purchaseObjectS = new PurchaseObject[0];
		if(result == 0) {
			purchaseObjectS = new PurchaseObject[size];
			for(int i = 0; i < size; i++) {
				// Each message holds three '@'-separated fields that are passed in order to
				// PurchaseObject; fewer than three fields throw IndexOutOfRangeException.
				string[] str_splits = recievers[i].message.Split('@');
				purchaseObjectS[i] = new PurchaseObject(str_splits[0], str_splits[1], str_splits[2]);
			}
		}
		dst(result, purchaseObjectS);
	}

	//ビリングアイテム消費型処理
	public static IEnumerator consumeAsync(Action<int> dst, PurchaseObject purchase) {
		var reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		// Sends the purchase's item type, signature and purchase JSON to the native consume call.
		// The reply is a bare integer, and BillingUtil takes 0 as success.
		class_java.CallStatic("consumeAsync", reciever.name, purchase.itemType, purchase.signature, purchase.jsonPurchaseInfo);
		while(!reciever.recieved) { yield return null; }
		int result = int.Parse(reciever.message);
		dst(result);
	}

	/// <summary>
	/// Starts the store purchase flow for sku and reports the result code. A PurchaseObject is
	/// built only when the code is 0; otherwise dst receives null.
	/// </summary>
	public static IEnumerator launchPurchaseFlow(Action<int, PurchaseObject> dst, string sku, string itemType, int requestCode, string developerPayload) {
		var reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic("launchPurchaseFlow", reciever.name, sku, itemType, requestCode, developerPayload);
		while(!reciever.recieved) { yield return null; }
		if(GameSystemBase.EnableDebugLog) {
		}
		PurchaseObject purchase_object = null;
		int separat_index = reciever.message.IndexOf(';');
		int result = int.Parse((separat_index >= 0) ? reciever.message.Substring(0, separat_index) : reciever.message);
		if(result == 0) {
			// On success the reply is "0;f0@f1@f2", and the part after ';' is split into the three
			// constructor fields.
			string[] str_splits = reciever.message.Substring(separat_index+1).Split('@');
			purchase_object = new PurchaseObject(str_splits[0], str_splits[1], str_splits[2]);
		}
		dst(result, purchase_object);
	}

	/// <summary>
	/// Synchronous query of the native helper, used by BillingUtil.CanUseBilling on Google Play
	/// devices.
	/// </summary>
	public static bool enable() {
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		return class_java.CallStatic<bool>("enable");
	}

	/// <summary>
	/// Called from BillingUtil.CloseBilling to release the native helper.
	/// </summary>
	public static void dispose() {
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic("dispose");
	}

	public static void enableDebugLogging(bool enable) {
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic("enableDebugLogging", enable);
	}

	/// <summary>
	/// Posts the purchase's signature and purchase JSON to the receipt-registration endpoint and
	/// passes the server's receipt code to dst. The returned IEnumerator is the web request task
	/// itself, so the caller must run it as a coroutine.
	/// </summary>
	public static IEnumerator purchase_register_googleplay_in_app_billingTask(Action<string> dst, PurchaseObject android_purchase, MonoBehaviour parentObject) {
		// JSONObjectで送る値を作成
		JSONObject receiptData = android_purchase.ReceiptData;

		string webApiSignature = android_purchase.signature;
		string webApiAutoRenewing = string.Empty;
		if(receiptData["autoRenewing"] != null) {
			webApiAutoRenewing = ",\"autoRenewing\":" + receiptData["autoRenewing"];
		}
		string webApiReceiptData = android_purchase.jsonPurchaseInfo;

		webApiSignature = webApiSignature.Trim('\"');//前後の記号は削除しておく


		string webApiHost = GameConstants.WebAPIHttpHost;
		string webApiPath = "/purchase_register/googleplay_in_app_billing/";
		string webApiRawData = WWWUtil.GetWebAPIRequestParamBase() + string.Format("&signature={0}&receipt_data={1}", webApiSignature, webApiReceiptData);
		string webApiEscData = WWWUtil.GetWebAPIRequestParamBase() + string.Format("&signature={0}&receipt_data={1}", WWW.EscapeURL(webApiSignature), WWW.EscapeURL(webApiReceiptData));

		string webApiParam = webApiEscData;

		return WWWUtil.WebAPIRequestTask((text, error, status) => {
			//戻り値をレシートチェック戻り値コードに直す
			string webApiResText = text;
			string webApiError = error;
			string receiptResultCode = null;
			// A request error or missing text leaves receiptResultCode null, which both
			// IsPermitConsumeCode and IsNeedRetryCode reject.
			bool isReceiptExist = (webApiResText != null && webApiError == null);//text,errorのnull判定	

			if (isReceiptExist) {
				JSONObject webApiResultJsonObj = new JSONObject(webApiResText);

				// The top-level receipt_result_code is the default answer.
				JSONObject jsonObj_receipt_result_code = webApiResultJsonObj.GetField("receipt_result_code");
				receiptResultCode = jsonObj_receipt_result_code.str;

				JSONObject jsonObj_receipt_result_arr = webApiResultJsonObj.GetField("receipt_result");
				// When receipt_result has entries, each entry's result_code overwrites the code,
				// so the last entry wins; for example, "00000" followed by "40002" yields "40002".
				if(jsonObj_receipt_result_arr != null && jsonObj_receipt_result_arr.list.Count > 0) {
					string[] receiptResultKeys = new string[] {
						"developer_payload",
						"result_code",
					};
					JSONObject[,] webApiRecieptResultJsonObjS = CommonUtilBase.GetJSONObjects(jsonObj_receipt_result_arr, receiptResultKeys);
					if(webApiRecieptResultJsonObjS != null) {
						int length = webApiRecieptResultJsonObjS.GetLength(0);
						string[,] webApiRecieptResultValues = new string[length, receiptResultKeys.Length];

						for (int i = 0; i < length; i++) {
							webApiRecieptResultValues[i, 0] = webApiRecieptResultJsonObjS[i, 0].str;//developer_payload
							webApiRecieptResultValues[i, 1] = webApiRecieptResultJsonObjS[i, 1].str;//result_code 
							receiptResultCode = webApiRecieptResultValues[i, 1];
						}
					}
				}
			}

			//ウェブ側からの戻り値
			dst(receiptResultCode);
		} ,webApiHost, webApiPath, webApiParam, parentObject);		
	}
}
