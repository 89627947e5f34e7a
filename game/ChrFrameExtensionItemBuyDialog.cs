/*
 * Dialog for buying an extra character slot, built on IndividualWebItemBuyDialog. Create
 * instantiates the prefab, and Init fills the screen with a backdrop, reads the product number
 * from constant data and starts the inherited InfoUpdate coroutine. When the purchase is entered,
 * a server call consumes the product and an OK window reports the result; closing that window
 * passes OK or CANCEL to the caller and destroys the dialog.
 */
using UnityEngine;
using System.Collections;

public class ChrFrameExtensionItemBuyDialog : IndividualWebItemBuyDialog {

	[SerializeField]
	private UISprite			m_BackFrameSprite;

	bool m_IsItemBuy = false;

	//------------------------------------------------------------
	//生成
	public static ChrFrameExtensionItemBuyDialog Create(System.Action<GameConstants.WindowResult> res)
	{
		var dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/CharacterSelectWindow/ChrFrameExtensionItemBuyDialog").GetComponent<ChrFrameExtensionItemBuyDialog>();

		dialog.Init (res);

		return dialog;
	}

	//------------------------------------------------------------
	//初期化
	protected void Init(System.Action<GameConstants.WindowResult> res)
	{
		this.m_Result =	res;
		//ワールドマップカメラで表示出来る様に
		this.transform.localPosition	= new Vector3 (0f, 0f, -50f);
		// The backdrop is scaled 10 units beyond the UI root on each axis, and the added collider
		// lets it catch NGUI clicks across the whole screen.
		m_BackFrameSprite.transform.localScale = new Vector3 (GameSystemBase.UIRootWidth+10f, GameSystemBase.UIRootHeight+10f, 0f);
		m_BackFrameSprite.gameObject.AddComponent<BoxCollider> ();
		ConstElement obj = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.CHR_FRAME_EXTENSION_ITEM_NO);
		// If the constant is missing, m_ItemNo keeps its inherited value; a non-numeric first
		// value makes int.Parse throw.
		if (obj != null)
			m_ItemNo = int.Parse (obj.value [0]);
		StartCoroutine (InfoUpdate ());
	}

	//----------------------------------
	//購入可能かの状態を問い合わせ
	protected override IEnumerator ItemAvailableCheck()
	{
		// While a purchase is running, the availability check does nothing.
		if (m_IsItemBuy)
			yield break;
		yield return	ItemBuyTask ();
	}

	//----------------------------------
	//入場遷移
	protected override void ItemBuyEnterExec()
	{
		// Set before the server call and cleared in its callback, so ItemAvailableCheck skips its
		// task for the whole round trip.
		m_IsItemBuy = true;
		CommonUtilBase.CreateConnectDialog ();
		//キャラフレーム契約登録
		CommonApi.ShopProductConsumeAtTitleStartByGameProductId (
			(ServerApiResult dst) =>
			{
				// WEB_SHOP_FAILD leads to the branch that reports OK to the caller, and every
				// other result leads to CANCEL.
				if( dst != ServerApiResult.WEB_SHOP_FAILD )
				{
					CommonUtilBase.DeleteConnectDialog ();				
					OkWindowExec.Create (
						( bool res ) =>
						{
							m_Result( GameConstants.WindowResult.CANCEL );
							Destroy( this.gameObject );
						},	StringTable.GetStringTable(StringTable.TableData.FLAD_PROCESS)
						,StringTable.GetStringTable(StringTable.TableData.ERR_CON_PROBABLY),true,false);
				}else{
					CommonUtilBase.DeleteConnectDialog ();				
					OkWindowExec.Create (
						( bool res ) =>
						{
							m_Result( GameConstants.WindowResult.OK );
							Destroy( this.gameObject );
						},	StringTable.GetStringTable(StringTable.TableData.SUCCE_TICKET_BUY)
						,StringTable.GetStringTable(StringTable.TableData.SUCCE_TICKET_BUY_COMMENT),true,false);
				}
				m_IsItemBuy = false;
			}
			,AccountInfo.inst,m_ProductItem.game_product_id,0);
	}
}
