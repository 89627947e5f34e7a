/*
 * Drives the Google Play purchase lifecycle on top of AndroidBillingUtilProttype and shows result
 * dialogs; in the editor and on other platforms most branches are empty. InitBilling must run
 * first. It stores the MonoBehaviour that hosts every later coroutine, extends the server session,
 * and loads purchases the store still holds into android_purchaseS, skipping subscriptions the
 * server already lists. A purchase from RequestBillingTask joins the same list.
 * RequestConsumeTaskForGoogleplay then registers it with the web server, consumes it in the store
 * when allowed, and removes it on success. Two flags stop purchase and bulk-consume tasks from
 * overlapping, and CloseBilling undoes the setup.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;


public class BillingUtil
{
	static bool					ignoreSaveIOSReceiptDbg;
	/// <summary>
	/// Host for the coroutines started here. InitBilling sets it and CloseBilling clears it, so
	/// methods that start coroutines need it set.
	/// </summary>
	static MonoBehaviour		parentObject		= null;
	/// <summary>
	/// Reentrancy guard: while it is set, another RequestBillingTask exits at once and
	/// ExistUnpaidReceipt reports false.
	/// </summary>
	static bool					isPurchaseTasking	= false;
	/// <summary>
	/// Reentrancy guard: while it is set, another RequestConsumeAllTask exits at once without
	/// calling its callback, and ExistUnpaidReceipt reports false.
	/// </summary>
	static bool					isConsumeTasking	= false;
	/// <summary>
	/// Store purchases not yet registered and consumed. InitBilling and successful purchases fill
	/// it, and RequestConsumeTaskForGoogleplay removes an entry only when its result is 0.
	/// </summary>
	static List<PurchaseObject>	android_purchaseS	= new List<PurchaseObject>();

	public static string PL_PREFS_IOS_PAYMENT_REQ = "IOS_PAYMENT_REQ";//基本的にアイテム購入時のみIOSが使用するPLAYERPREFSのキー

	/// <summary>
	/// Values run in sequence from success = 0, and each maps to a dialog title and message in
	/// GetPaymentResultTitle and GetPaymentResultMessage.
	/// </summary>
	enum PaymentRequestResult
	{
		success = 0,			// 成功
		failed,					// 失敗
		cancelled,				// キャンセル
		unpaidReceiptExist,		// 未処理のレシートあり
		paymentNotAllowed,		// 購入禁止
		productInactive,		// 販売対象外
		registReceiptError,		// レシート情報登録エラー
		registSubscriptionError,// サブスクリプション情報登録エラー
		registConsumableError,	// 消去型課金情報登録エラー
		webServerError,			// Webサーバーエラー
		connectionError,		// 通信エラー
		registeredReceipt,		// レシート処理済を返しているがクライアント的にはエラー
		daysOver,				// 商品登録日をオーバーしている
		unknown,				// 不明エラー
		none,					// エラー無し
	}

	static void DebugLog(string str) {
		if(GameSystemBase.EnableDebugLog) {
		}
	}

	/// <summary>
	/// 課金処理初期化
	/// </summary>
	/// <returns>true:成功</returns>
	public static IEnumerator InitBilling(Action<bool> dst, MonoBehaviour parentObj) {
		DebugLog("課金処理初期化");

		// Stored first because the later coroutines, here and in the other methods, run on it.
		parentObject = parentObj;

		bool isSuccess = false;
		if (Application.isEditor) {
			isSuccess = true;
		} else {
			CommonApi.SetServerSessionTimeOut(300);//課金処理が開始したので、サーバーとのセッションを延長しておく

			if (GameSystemBase.IsGoogleplayPlatform) {
				//サーバのコースリストを取得
				string[] courseTypeCodeList = null;
				bool isSuccessCourseListRequest = false;
				bool needRetry = false;
				int retryCnt = 0;
				// Fetches the server's course list up to three times and waits 3 seconds after
				// each failure, including the third; three failures therefore cost about 9 seconds
				// plus request time.
				do {
					needRetry = false;
					MyPageCourseInfo courseInfo = new MyPageCourseInfo();
					yield return parentObj.StartCoroutine(MyPageCourseInfo.Request(courseInfo, parentObj));
					if(courseInfo.IsRequestError == false) {
						courseTypeCodeList = courseInfo.CourseTypeCodeList;
						isSuccessCourseListRequest = true;
						break;
					}
					needRetry = true;
					retryCnt += 1;
					if(needRetry) {
						yield return new WaitForSeconds(3f);
					}
				}while(needRetry && retryCnt < 3);
				// The subscription filter below needs the course list, so without it init reports
				// failure before touching the native helper.
				if(isSuccessCourseListRequest == false) {
					isSuccess = false;
					dst(isSuccess);
					yield break;
				}


				//Android課金処理initialize
				string android_market_license = "Invalid_license_key." + "NotUsePublicKeyonClient.";

				int setup_res = -1;
				yield return parentObject.StartCoroutine(
					AndroidBillingUtilProttype.startSetup((in_setup_res) => { setup_res = in_setup_res; }, android_market_license)
				);

				// Cleared before the query so a repeated init keeps no stale entries; it is
				// cleared even when setup fails.
				android_purchaseS.Clear();
				if (setup_res == 0) {
					int inventoryAsyncRes = -1;
					PurchaseObject[] inventoryAsyncPurchases = null;
					yield return parentObject.StartCoroutine(
						AndroidBillingUtilProttype.queryInventoryAsync((query_res, saved_purchaseS)=> {
							if(query_res == 0) {
								foreach(PurchaseObject android_purchase in saved_purchaseS) {
									//月額課金かどうか確認
									JSONObject recieptObj = android_purchase.ReceiptData;
									bool isExistSubscriptinCourse = false;
									bool isSubscriptinProduct = (android_purchase.itemType == "subs");
									// Only subscriptions are checked, and only when the server
									// returned at least one course code.
									if(isSubscriptinProduct && courseTypeCodeList != null && courseTypeCodeList.Length > 0) {
										string productId = recieptObj.GetField("productId").str;
										// The course code is the part of productId after its last
										// '_': "abc_def_gold" gives "gold", and an id without '_'
										// is used whole because LastIndexOf returns -1.
										int cutStrPos = productId.LastIndexOf("_") + 1;
										string courseTypeCode = productId.Substring(cutStrPos, productId.Length - cutStrPos);

										int searchIndex = System.Array.IndexOf(courseTypeCodeList, courseTypeCode);
										if(searchIndex >= 0) {
											DebugLog("登録済みの月額課金アイテム:" + productId);
											isExistSubscriptinCourse = true;
										}
									}
									// Subscriptions whose course the server already has stay out
									// of the pending list; everything else, including every
									// non-subscription item, is queued for registration.
									if(isExistSubscriptinCourse == false) {
										android_purchaseS.Add(android_purchase);
									}
								}
							}


							inventoryAsyncRes = query_res;
							inventoryAsyncPurchases = saved_purchaseS;
						})
					);
					if (GameSystemBase.DevelopFlag) {
						string debug_str = string.Format("GoogleBilling初期化:初期化結果={0},商品一覧取得結果={1},商品数={2}",
							setup_res, inventoryAsyncRes, inventoryAsyncPurchases != null ? inventoryAsyncPurchases.Length : 0);
						DebugLog(debug_str);
					}
					// Init succeeds once setup returns 0, even if the inventory query failed; in
					// that case the list stays empty.
					isSuccess = true;

				} else {
					isSuccess = false;
					if (GameSystemBase.DevelopFlag) {
						string debug_str = string.Format("GoogleBilling初期化失敗：{0}", setup_res);
						DebugLog(debug_str);
					}
				}
			} else {
				isSuccess = true;
			}
		}
		dst(isSuccess);

		yield break;
	}


	/// <summary>
	/// 課金処理終了
	/// </summary>
	public static void CloseBilling() {
		DebugLog("課金処理終了");

		parentObject = null;
		if (Application.isEditor) {

		} else {

			CommonApi.SetServerSessionTimeOut(0);//支払い処理が無くなったので、サーバーとのセッション延長を解除しておく

			if (GameSystemBase.IsGoogleplayPlatform) {
				//Android課金処理終了
				AndroidBillingUtilProttype.dispose();
				android_purchaseS.Clear();
			}
		}
	}


	/// <summary>
	/// 課金処理開始
	/// </summary>
	/// <returns>開始できたらCoroutineを返す（できなければnull）</returns>
	public static Coroutine RequestBillingStart(string sku) {
		// Returns null in the editor; elsewhere it needs parentObject from InitBilling.
		if (Application.isEditor) {

		} else {
			return parentObject.StartCoroutine(RequestBillingTask(sku));
		}
		return null;
	}
	/// <summary>
	/// 課金処理関数
	/// </summary>
	/// <param name="sku"></param>
	/// <returns></returns>
	static IEnumerator RequestBillingTask(string sku) {
		// A purchase already in progress makes this call a no-op.
		if(isPurchaseTasking) {
			yield break;
		}

		isPurchaseTasking = true;
		DebugLog("sku=" + sku);
		// In the editor or on other platforms the task only clears the flag.
		if (!Application.isEditor && GameSystemBase.IsGoogleplayPlatform) {
			int purchase_res	= -1;
			int comsum_res		= -1;
			PurchaseObject purchase = null;

			//時間と端末情報、商品IDで毎回ユニークな値を作る
			string developerPayload = null;
			developerPayload = CommonUtilBase.GetMd5String(System.DateTime.Now.ToString()) + CommonUtilBase.GetMd5String(WWWUtil.GetWebAPIRequestParamBase()) + CommonUtilBase.GetMd5String(sku);

			if (!string.IsNullOrEmpty(developerPayload)) {
				string itemType = GameConstants.GetItemTypeByProductIdForGoogleplay(sku);
				// The request code is a random int from 0 up to, but not including, int.MaxValue.
				yield return parentObject.StartCoroutine(
					AndroidBillingUtilProttype.launchPurchaseFlow((res, p)=> { purchase_res = res; purchase = p; }, sku, itemType, UnityEngine.Random.Range(0, int.MaxValue), developerPayload)
				);
				if (purchase_res == 0) {
					// Queued before consumption, so the purchase stays pending for
					// ExistUnpaidReceipt and RequestConsumeAllTask if registration or consumption
					// fails or is skipped.
					android_purchaseS.Add(purchase);
					Avabel.Context.AlvotoPushService.Purchase();

					bool isStop = false;

					if (GameSystemBase.DevelopFlag) {
						yield return parentObject.StartCoroutine( ShowConsumeCancelSelectDialogTask((isYes)=> { isStop = (isYes == false); }) );//購入処理型消費を行うかどうか選択肢を出現させる　いいえの場合は消費しない
					}
					// isStop becomes true only when the develop-build dialog is answered No;
					// otherwise consumption runs.
					if (!isStop) {
						yield return parentObject.StartCoroutine(
							RequestConsumeTaskForGoogleplay(
								(res)=> comsum_res = res,
								purchase)
						);
					} else {

					}
				}
				else { yield return ShowRequestBillingResultDialog(PaymentRequestResult.failed, sku); }//ストアで購入されなかった
			}
		} else {
			
		}
		// Cleared at the end of every path that got past the guard, so a later purchase can start.
		isPurchaseTasking = false;
		yield break;
	}


	// 未処理のレシートが存在するか
	public static bool ExistUnpaidReceipt() {
		// While either task runs, the pending list is being changed and the result is false; in
		// the editor and off Google Play it is always false.
		bool notPurchase = (isPurchaseTasking == false);
		bool notConsume = (isConsumeTasking == false);
		bool initFlag = notPurchase && notConsume;

		bool existFlag = false;
		if (Application.isEditor) {

		} else {
			if (GameSystemBase.IsGoogleplayPlatform) {
				existFlag = (android_purchaseS.Count > 0);
			} else {

			}
		}
		return initFlag && existFlag;
	}

	/// <summary>
	/// Registers and consumes each pending purchase in turn and reports how many failed. It returns
	/// without calling dst_fail_count when another bulk consume is already running.
	/// </summary>
	public static IEnumerator RequestConsumeAllTask(Action<int> dst_fail_count) {
		if(isConsumeTasking) {
			yield break;
		}

		isConsumeTasking = true;
		int fail_count = 0;

		if (Application.isEditor) {

		} else {
			if (GameSystemBase.IsGoogleplayPlatform) {
				bool isStop = false;
				if (GameSystemBase.DevelopFlag) {
					yield return parentObject.StartCoroutine( ShowConsumeCancelSelectDialogTask((isYes)=> { isStop = (isYes == false); }) );//購入処理型消費を行うかどうか選択肢を出現させる　いいえの場合は消費しない
				}
				if(!isStop) {
					for (int i = 0; i < android_purchaseS.Count; i++) {
						var android_purchase = android_purchaseS[i];
						int comsum_res = -1;
						yield return parentObject.StartCoroutine(
							RequestConsumeTaskForGoogleplay((res)=> comsum_res = res, android_purchase)
						);
						if (comsum_res == 0) {
							// A success removes the current item from android_purchaseS, so i
							// steps back to read the element that moved into this slot, while
							// failures stay and are passed over. With [A,B] and A succeeding, i
							// goes 0, -1, then 0 and reads B.
							i--;
						} else {
							fail_count++;
						}
					}
				}

			} else {
				
			}
		}

		isConsumeTasking = false;

		dst_fail_count(fail_count);
	}

	/// <summary>
	/// Reports 0 when the purchase was registered and consumed, or is a subscription (which is
	/// never consumed). It reports the native consume code if that step fails, and 777000000 plus
	/// the absolute server code when the server's code forbids consuming.
	/// </summary>
	static IEnumerator RequestConsumeTaskForGoogleplay(Action<int> dst, PurchaseObject android_purchase) {
		// Stays "-1" only if the registration task never runs; a finished request replaces it with
		// the server code or null.
		string web_res = "-1";
		int consumeAsync_res = -1;

		if (!Application.isEditor && GameSystemBase.IsGoogleplayPlatform) {
			//webからサーバへ共有
			yield return parentObject.StartCoroutine(
				AndroidBillingUtilProttype.purchase_register_googleplay_in_app_billingTask((res)=> { web_res = res; }, android_purchase, parentObject)
			);

			// Codes in the permit list, including rejections and receipts already handled, are
			// consumed so they leave the pending list.
			if (AndroidBillingUtilProttype.PaymentCodeGooglePlay.IsPermitConsumeCode(web_res)) {
				string productId = android_purchase.ReceiptData.GetField("productId").str;
				string itemType = android_purchase.itemType;
				bool isSubs = (itemType == "subs");
				if (isSubs) {
					DebugLog(productId + ":月額課金なので消費しない");
					consumeAsync_res = 0;
				} else {
					//google側へ領収処理の返答
					yield return parentObject.StartCoroutine(
						AndroidBillingUtilProttype.consumeAsync((res)=> consumeAsync_res = res, android_purchase)
					);
				}

				// Tracking is sent only for a fresh SUCCESS, not for receipts the server already
				// knew, and never on the develop server.
				if (web_res == AndroidBillingUtilProttype.PaymentCodeGooglePlay.SUCCESS && GameSystemBase.isDevelopServer == false) {//開発サーバーのアイテムはAppsFlyerで確認する必要が無いので送信しない
					//AppsFlyerへ送信するプロダクト情報取得処理開始
					yield return parentObject.StartCoroutine(SendPaymentTrackForGoogleplay(productId));
				}

			} else {
				int numResCode = -1;
				// Non-numeric or missing codes become -1, so "20002" gives 777020002 and null
				// gives 777000001.
				if(string.IsNullOrEmpty(web_res) == false && int.TryParse(web_res, out numResCode) == false) {
					numResCode = -1;
				}
				//このエラーを返した場合は消費しないため、アプリ側はエラー扱いにする
				consumeAsync_res = (777000000 + Mathf.Abs(numResCode));
			}
			// Only a 0 result removes the purchase, so failures stay pending for a later
			// RequestConsumeAllTask.
			if (consumeAsync_res == 0) {
				android_purchaseS.Remove(android_purchase);
			}
		} else {

		}

		dst(consumeAsync_res);

		yield break;
	}

	/// <summary>
	/// Looks up the cached product and fetches it from the store once if it is missing. It then
	/// reports a one-unit purchase to appsFlyerService with the locally configured tax-inclusive
	/// price and currency; a failed fetch only logs.
	/// </summary>
	static IEnumerator SendPaymentTrackForGoogleplay(string productId) {
		//開発サーバーのアイテムはAppsFlyerで確認する必要がないので送信しない
		if (GameSystemBase.isDevelopServer) {
			yield break;
		}

		GPProductInfo productInfo = AndroidBillingUtilProttype.GetProductInfoByList(productId);
		if(productInfo == null) {
			yield return parentObject.StartCoroutine(
				AndroidBillingUtilProttype.getProductInfo(new string[]{productId})
			);
			productInfo = AndroidBillingUtilProttype.GetProductInfoByList(productId);
		}
		if(productInfo != null) {
			string paymentName = productInfo.itemName;//課金アイテム名
			int paymentNum = 1;//個数（可変するアイテムはないのでいつも1）
			string currency = productInfo.itemPriceCurrency;//通貨
			double tax_price = productInfo.itemPrice;//税込金額

			Avabel.Services.appsFlyerService.SendPurchase(tax_price, paymentName, productId, currency);
		} else {
			DebugLog("SendPaymentTrackForGoogleplay:プロダクト情報の取得に失敗:id=" + productId);
		}
	}

	/// <summary>
	/// True only on a Google Play device whose native helper reports that it is enabled.
	/// </summary>
	static bool CanUseBilling() {
		bool ret = false;
		if (Application.isEditor) {

		} else {
			if (GameSystemBase.IsGoogleplayPlatform) {
				ret = AndroidBillingUtilProttype.enable();
			} else {
				
			}
		}
		return ret;
	}

	public static void FireUpdateTransactions() {
		if (Application.isEditor) {

		} else {
			
		}
	}

	/// <summary>
	/// Removes the connecting dialog before showing the message box, and returns the Coroutine so
	/// callers can yield on it.
	/// </summary>
	static Coroutine ShowMessageDialog(string title, string message) {
		CommonUtilBase.DeleteConnectDialog();
		return parentObject.StartCoroutine(CommonApiBase.MessageBoxTask(null, title, message, true));
	}
	/// <summary>
	/// In develop builds, asks whether to send the receipt, removing the connecting dialog for the
	/// question and recreating it afterwards. Outside develop builds dst is never called, so
	/// callers keep their default value.
	/// </summary>
	static IEnumerator ShowConsumeCancelSelectDialogTask(Action<bool> dst) {
		if (GameSystemBase.DevelopFlag) {
			CommonUtilBase.DeleteConnectDialog();
			yield return parentObject.StartCoroutine(
				CommonApiBase.YesNoDialogTask((isYes)=> { dst(isYes); }, "※※※※ﾃﾞﾊﾞｯｸﾞ※※※※", "レシートをWebAPIへ送信しますか？\n\n※ここでアプリを終了すれば、Store決済済みだがGarnorexへレシート未送信の状態になる", true )
			);
			CommonUtilBase.CreateConnectDialog();
		}
	}
	/// <summary>
	/// Develop-only Yes/No about saving receipt backups; outside develop builds dst is never
	/// called.
	/// </summary>
	static IEnumerator ShowSaveReceiptCancelSelectDialogTask(Action<bool> dst) {
		if (GameSystemBase.DevelopFlag) {
			yield return parentObject.StartCoroutine(
				CommonApiBase.YesNoDialogTask((isYes)=> { dst(isYes); }, "※※※※ﾃﾞﾊﾞｯｸﾞ※※※※", "レシート受信時のバックアップファイル保存を有効にしますか？", true )
			);
		}
	}

	/// <summary>
	/// Shows nothing for results without a message, such as cancelled, registeredReceipt and none;
	/// debug builds append the sku to the message.
	/// </summary>
	static IEnumerator ShowRequestBillingResultDialog(PaymentRequestResult result, string sku) {
		string title = GetPaymentResultTitle(result);

		string msg = GetPaymentResultMessage(result);
		if (string.IsNullOrEmpty(msg) == false) {
			if (GameSystemBase.EnableDebugLog) {
				msg += "\n\nデバッグ表示 商品ID:" + sku;
			}

			yield return ShowMessageDialog(title, msg);
		}
	}
	/// <summary>
	/// Returns null for results that have no message; the title comes separately from
	/// GetPaymentResultTitle.
	/// </summary>
	static string GetPaymentResultMessage(PaymentRequestResult code) {
		string ret = null;
		switch ( code )
		{
			case PaymentRequestResult.success:				ret = StringTable.GetStringTable( StringTable.TableData.BUY_SUCCESS_UI2 );					break;
			case PaymentRequestResult.failed:				ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_SHOW );					break;
			case PaymentRequestResult.cancelled:																							break;
			case PaymentRequestResult.unpaidReceiptExist:	ret = StringTable.GetStringTable( StringTable.TableData.BUY_STATUS_POSTPONED );				break;
			case PaymentRequestResult.paymentNotAllowed:	ret = StringTable.GetStringTable( StringTable.TableData.BUY_STATUS_NOT_SELLING );			break;
			case PaymentRequestResult.productInactive:		ret = StringTable.GetStringTable( StringTable.TableData.BUY_STATUS_ERROR );					break;
			case PaymentRequestResult.registReceiptError:	ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_REGISTER_RECEIPT );		break;
			case PaymentRequestResult.registSubscriptionError:	ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_REGISTER_SUBSCRIPTION );		break;
			case PaymentRequestResult.registConsumableError:	ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_REGISTER_CONSUMABLE );		break;
			case PaymentRequestResult.webServerError:		ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_WEB_SERVER );				break;
			case PaymentRequestResult.connectionError:		ret = StringTable.SystemUI1;																				break;
			case PaymentRequestResult.registeredReceipt:																					break;
			case PaymentRequestResult.daysOver:		ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_OUTDATE );		break;
			case PaymentRequestResult.unknown:				ret = StringTable.ErrorUI2;																					break;
			case PaymentRequestResult.none:																								break;
		}
		return ret;
	}
	/// <summary>
	/// Returns an empty string rather than null for results without a title. The purchase-side
	/// failures share one title, and the registration, server and connection errors share another.
	/// </summary>
	static string GetPaymentResultTitle(PaymentRequestResult code) {
		string ret = string.Empty;
		switch ( code )
		{
			case PaymentRequestResult.success:				ret = StringTable.GetStringTable( StringTable.TableData.BUY_SUCCESS );						break;
			case PaymentRequestResult.failed:
			case PaymentRequestResult.unpaidReceiptExist:
			case PaymentRequestResult.paymentNotAllowed:
			case PaymentRequestResult.productInactive:		ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR );						break;
			case PaymentRequestResult.registReceiptError:
			case PaymentRequestResult.registSubscriptionError:
			case PaymentRequestResult.registConsumableError:
			case PaymentRequestResult.webServerError:
			case PaymentRequestResult.connectionError:		ret = StringTable.GetStringTable( StringTable.TableData.BUY_ERROR_PAID );					break;
			case PaymentRequestResult.cancelled:																break;
			case PaymentRequestResult.registeredReceipt:														break;
			case PaymentRequestResult.daysOver:																	break;
			case PaymentRequestResult.unknown:
			case PaymentRequestResult.none:																		break;
		}
		return ret;
	}
}
