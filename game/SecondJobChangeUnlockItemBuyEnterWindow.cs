using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 職業解放アイテム購入確認ウィンドウ
/// </summary>
public class SecondJobChangeUnlockItemBuyEnterWindow : UiPanelControl
{

	/// <summary>
	/// リソースパス
	/// </summary>
	private	const	string	RESOURCE_PATH = "ui/SecondJobChangeMenu/SecondJobChangeUnlockItemBuyEnterWindow";
	
	[SerializeField]
	private UILabel                     m_TitleLabel;				//!< 表題のテキストラベル
	[SerializeField]
	private UILabel                     m_EnterButtonLabel;			//!< 購入ボタンのテキストラベル

	[SerializeField]
	private UILabel                     m_TextLabel;			    //!< テキストラベル
	[SerializeField]
	private UILabel                     m_BuyItemNameLabel;			//!< 購入アイテム名ラベル
	[SerializeField]
	private UISprite                    m_BuyItemIconTexture;		//!< 購入アイテム画像
	[SerializeField]
	private UISprite                    m_BuyItemFrameTexture;		//!< 購入アイテム枠画像


	protected ItemElement               m_Element;			//!< アイテム情報
	protected int                       m_ProductId;	//!< 商品ID
	private	  bool						m_IsItemBuy;
    private   bool                      m_isDestroy;

	protected	System.Action<GameConstants.WindowResult>	m_Result;	//!< リザルト
	private ACShopProductData m_ItemProductData;

	/// <summary>
    /// フォーカスの初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		SetFocus();
    }

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>生成したオブジェクト</returns>
	public static SecondJobChangeUnlockItemBuyEnterWindow	Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData ) {
		SecondJobChangeUnlockItemBuyEnterWindow		component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH ).GetComponent<SecondJobChangeUnlockItemBuyEnterWindow>();
		component.Init(res, product_id, product_item_id, productData);
		return	component;
	}

    private void    Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
		m_Result = res;
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BuyNow);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SecondJobChange_JobUnlock_ItemBuyEnterText);	

		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);
		m_BuyItemNameLabel.text = m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.ChallengeDungeon_TicketNum), 1);
		AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
		m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
		// 特別アイテムは青枠を使用する
		if( m_Element.itemKind == 6 ||
			m_Element.itemKind == 7 )
		{
			m_BuyItemFrameTexture.spriteName = "waku_blue";
		}
		else
		{
			m_BuyItemFrameTexture.spriteName = "waku";
		}

        transform.localPosition = new Vector3(0, 0 ,-5);

        m_ProductId = product_id;

		m_ItemProductData = productData;
	}

	/// <summary>
	/// 購入確定処理
	/// </summary>
	private	IEnumerator		ClickEnterButtonTask()
	{
		m_IsItemBuy = true;
		CommonUtilBase.CreateConnectDialog();
		MailInfo? mailInfo = null;
		yield return CommonApi.MailLoadListStart(
			(MailInfo[] dst)=>{
				foreach( MailInfo a in dst) {
					if( a.appended_item_count > 0 &&
						a.appended_item_no == m_Element.itemNo ) {
						mailInfo = a;
						break;
					}
				}
		},
			MailGroup.GainItem);
		// ちゃんとアイテム来てたかな？
		if( mailInfo == null ) {
			CommonUtilBase.DeleteConnectDialog();
			OkWindowExec.Create(
						(res)=>{
							m_Result.Invoke(GameConstants.WindowResult.Error);
                            m_isDestroy = true;
							m_IsItemBuy = false;
							Destroy(this.gameObject);
			},
						StringTable.GetStringTable(StringTable.TableData.Error),
#if UNITY_ANDROID
					StringTable.GetStringTable(StringTable.TableData.SecondJobChange_GooglePlay_Error),
#else
						StringTable.GetStringTable(StringTable.TableData.ACShop_ItemBuy_Apple_Error),
#endif
						true,
						false
						);
			yield break;
		}

		yield return CommonApi.MailGainItemStart(
			(ServerApiResult res)=>{
					
			},
			MailGroup.GainItem,
			mailInfo.Value.mail_no,
			1);


		CommonUtilBase.DeleteConnectDialog();
        m_isDestroy = true;
		m_Result.Invoke(GameConstants.WindowResult.EnterSelected);
		m_IsItemBuy = false;
		Destroy(this.gameObject);
		yield break;
	}

	/// <summary>
	/// クリックしたボタンにより処理を行う
	/// </summary>
	/// <param name="component">押されたボタン</param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "EnterButton":
			StartCoroutine( ClickEnterButtonTask() );
			break;
		}
	}

	/// <summary>
	///  バックキークリック
	/// </summary>
	public override void OnBackKey()
	{
		if(m_IsItemBuy)
		{
			return;
		}
		StartCoroutine( ClickEnterButtonTask() );
	}

	/// <summary>
	/// コントローラー用にフォーカスを設定
	/// </summary>
	void	SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObj(),
				UIFocusableComponent.OperationMode.PanelBanish, gameObject);
	}

	/// <summary>
	/// コントローラー用 主のフォーカス対象
	/// </summary>
	/// <returns>フォーカスするオブジェクト</returns>
	private	GameObject [] 	GetFocusObj()
	{
		List<GameObject>	list = new List<GameObject>();

		list.Add(	transform.Find("EnterButton").gameObject);

		return	list.ToArray();
	}
}
