/*
 * Sets up the title menu's button list. It labels each known button from the string table,
 * destroys the buttons that platform settings, review state or iPhone exclude, then stacks the
 * remaining ones vertically and sizes the background to fit. Awake runs these three passes in
 * order. Removed buttons are set to null in m_Buttons, so GetButtons returns an array with null
 * entries.
 */
using UnityEngine;

public class TitleMenuListExec : MonoBehaviour {

	/// <summary>
	/// Prefixed to the cache-deletion label as an inline colour tag.
	/// </summary>
	private const string LIGHTBLUE_COLOR = "[00FFFF]";

	//入れておくプレハブ
	[SerializeField]
	private GameObject[] m_Buttons;

  [SerializeField]
	private UISlicedSprite m_BackGround;

	// Use this for initialization
	void Awake () {
		for(int i=0;i<m_Buttons.Length;i++){
			switch(m_Buttons[i].name){
				case "FriendCodeButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.FRIEND_CODE));//フレンドコード
					break;
				case "InquiryButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.INQUIRY));//お問い合わせ
					break;
				case "OptionButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.OPTION));//オプション
					break;
				case "ResourceDownloadButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.RESOURCE_DOWNLOAD));//リソース
					break;
				case "SerialCodeButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.SERIAL_CODE));//シリアルコード
					break;
				case "WebButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.IN_GAME_WEB));//ゲーム内Web
					break;
				case "MyPageButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.MY_PAGE));//マイページ
					break;
				case "ShopButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.SHOP));//ショップ
					break;
				case "AffiliateButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.AFFILIATE)); //版権
					break;
				case "InformationButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.INFORMATION));//お知らせ
					break;
				case "NoahOfferButton":
					ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.NOAH_OFFER));//のあオファ
					break;
				case "DeleteCacheButton":
					ButtonLabel_SetText(m_Buttons[i], LIGHTBLUE_COLOR+StringTable.GetStringTable(StringTable.TableData.DELETE_CACHE));//キャッシュ削除
					break;
				default:
					break;			
			}
		}

		// Removal comes after labelling, so a button may be labelled and then destroyed;
		// NoahOfferButton always is. AccountButton is labelled only in this pass.
		for(int i=0;i<m_Buttons.Length;i++){
			if(m_Buttons[i].name == null)continue;
			switch(m_Buttons[i].name){
				case "FriendCodeButton":
					if(GameSystemBase.isUnderReview || AvabelSetting.Instance.GetDataOnPlatform().IgnoreFriendCode){
						Destroy(m_Buttons[i]);
						m_Buttons[i]=null;
					}
					break;
				case "SerialCodeButton":
					if(Application.platform==RuntimePlatform.IPhonePlayer || AvabelSetting.Instance.GetDataOnPlatform().IgnoreSerialCode) {
						Destroy(m_Buttons[i]);
						m_Buttons[i]=null;
					}
					break;
				case "AffiliateButton":
					if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreUserAffiliate){
						Destroy(m_Buttons[i]);
						m_Buttons[i]=null;
					}
					break;
				case "ShopButton":
					if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop){
						Destroy(m_Buttons[i]);
						m_Buttons[i]=null;
					}
					break;
        case "AccountButton":
          ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.ACCOUNT));//アカウント
          break;
				case "NoahOfferButton":
					Destroy(m_Buttons[i]);
          m_Buttons[i]=null;
          break;
			}
		}

		int count = 0;
		foreach(GameObject m_GameObj in m_Buttons){
			if(m_GameObj==null)continue;
			count++;
		}

		if(count >0){
			// Spacing is 500 divided by at least 5: 100 for up to five buttons, shrinking beyond
			// that; for example, 8 buttons give 62.5.
			float animeVelocity = 500f/Mathf.Max(5,count);
			int i=0;
			foreach(GameObject m_GameObj in m_Buttons){
			if(m_GameObj==null)continue;
				i++;
				Vector3 v = m_GameObj.transform.localPosition;
				// The first surviving button gets the highest y and the last gets 0; with count 3
				// and spacing 100 the positions are 200, 100 and 0.
				v.y = animeVelocity * (count-i);
				m_GameObj.transform.localPosition = v;
			}
			Vector3 vs = m_BackGround.transform.localScale;
			// Height is spacing times count plus (100 minus spacing). Count 3 gives 300; count 8
			// gives 500 + 37.5 = 537.5.
			float spriteDiff = 100f - animeVelocity;
			vs.y = animeVelocity * count + spriteDiff;
			m_BackGround.transform.localScale = vs;
		}else{
			// With no buttons left only the sprite component is destroyed, not its GameObject.
			Destroy(m_BackGround);
		}
	}

	/// <summary>
	/// Writes into the first child named "Label" that has a UILabel. Children with that name but no
	/// UILabel are skipped, and nothing changes if none is found.
	/// </summary>
	private void ButtonLabel_SetText(GameObject _gameObject, string _text)
	{
		for(int i=0;i<_gameObject.transform.childCount;i++) {
			Transform childTransform = _gameObject.transform.GetChild(i);
			if (childTransform.name != "Label")
				continue;
			UILabel btnLabel = childTransform.GetComponent<UILabel>();
			if (btnLabel != null) {
				btnLabel.text = _text;
				break;
			}
		}
	}

  //SE反映のため、Getterを外から呼び出せるようにしておく
	public GameObject[] GetButtons()
	{
		// Returns the live array, including null slots for removed buttons.
		return m_Buttons;
	}
}
