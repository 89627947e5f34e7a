/*
 * Shows the subcategories of one collection-book category as scrollable name bars, each labelled
 * with its registered item count from CollectBookMenuManager. Init must follow Create: it sets the
 * title, builds the bars, refreshes focus and enables the back key. Clicking a bar that has items
 * opens the registered-item list for that subcategory. In paper mode, that list keeps only entries
 * whose analysisVal is at least 100. Back returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;


public class CollectBookCatSelectMenu : UiPanelControl {

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	private string m_SelectCat;

	private CollectBookMenuManager m_Mane;

	private List<NameBar> m_BarList;

	private bool m_IsBackKey;

	private UIFocusableComponent m_FocusCom;

#region func

	public static CollectBookCatSelectMenu Create()
	{
		CollectBookCatSelectMenu inst = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookCatSelectMenu").GetComponent<CollectBookCatSelectMenu>();

		// Registers the menu in the shared UI cleanup list.
		CommonApi.AddDeleteUIObject(inst.gameObject);
		
		return inst;
	}

	protected override void Awake()
	{
		base.Awake();

		SetText();

		m_Mane = CollectBookMenuManager.Inst;

		m_BarList = new List<NameBar>();
		
		SetFocus();
	}
	
	private void SetText()
	{
		m_TitleLabel.text		= string.Empty;
		m_BackButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.BACK );
	}

	public void Init(string SelectCat)
	{
		m_IsBackKey = true;
		m_SelectCat = SelectCat;
		
		// The title count is requested with the category and an empty subcategory name.
		m_TitleLabel.text = m_SelectCat + " (" + m_Mane.GetRegistItemNum(m_SelectCat, string.Empty) + ")";

		CreateBarList();
		
		//フォーカスを当てるオブジェクトを設定
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	void CreateBarList ()
	{
		m_ScrollBarPanel.AllBarDestroy ();

		// One bar is created per subcategory, and the second callback stores them in m_BarList
		// before the labelling loop reads it.
		m_ScrollBarPanel.CreateAndSetBar<NameBar> (
			( bar, idx ) => { },
			list => m_BarList = list,
			m_Mane.AssortItemDic[m_SelectCat].Count,
			NameBar.ResPath,
			this );

		int Cnt = 0;

		// Bars are labelled in the dictionary's key order, so bar index Cnt matches its key, and
		// ExAttr1 keeps that key for ClickBar.
		foreach ( string key in m_Mane.AssortItemDic[m_SelectCat].Keys ) 
		{
			m_BarList[Cnt].NameText = key + " (" + m_Mane.GetRegistItemNum(m_SelectCat, key) + ")";
			m_BarList[Cnt].ExAttr1	= key;

			Cnt++;
		}
	}
#endregion

	public override void OnChildClick( GameObject component )
	{
		switch( component.name )
		{
		case "NameBar":
			ClickBar( component );
			break;

		case "BackButton":
			CollectBookMenuManager.Inst.StartCoroutine(m_Mane.ChangeMainMenu());
			break;
		}
	}

	public override void OnBackKey()
	{
		// Ignored until Init has run.
		if(m_IsBackKey) ClickBack();
	}

	private void ClickBack()
	{
		CollectBookMenuManager.Inst.StartCoroutine( m_Mane.ChangeMainMenu() );
	}

	private void ClickBar( GameObject barObject )
	{
		NameBar nameBar = barObject.GetComponent<NameBar>();
		
		int ItemNum = m_Mane.GetRegistItemNum( m_SelectCat, nameBar.ExAttr1 );

		// Subcategories with no registered items do nothing when clicked.
		if( ItemNum == 0 ) return;

		foreach( CollectBookUI.CollectBookItemInfo info in m_Mane.AssortItemDic[m_SelectCat][nameBar.ExAttr1] )
		{
			ItemElement item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find( info.itemNo );
		}

		if ( m_Mane.IsUsePaperMode )
		{
			var backBtnFunc = new List<CollectBookUI.CollectBookItemInfo>();
			foreach( CollectBookUI.CollectBookItemInfo info in m_Mane.AssortItemDic[m_SelectCat][nameBar.ExAttr1] )
			{
				// Example: an entry with analysisVal 99 is dropped, while one with 100 or more is
				// kept.
				if( 100 <= info.analysisVal )
				{
					backBtnFunc.Add(info);
				}
			}

			// The list menu receives this object and the category and subcategory joined with a
			// colon.
			m_Mane.ChangeRegistListMenu( backBtnFunc, this.gameObject, m_SelectCat + ":" + nameBar.ExAttr1 );
		}
		else
		{
			m_Mane.ChangeRegistListMenu( m_Mane.AssortItemDic[m_SelectCat][nameBar.ExAttr1], this.gameObject, m_SelectCat + ":" + nameBar.ExAttr1 );
		}
		
	}

#region フォーカス関係
	
	private void SetFocus()
	{
		//コンポーネントフォーカスあてる
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ONE_DIMENTIONAL_VERTICAL, gameObject);
	}
	
	private List<GameObject> GetFocusObjList()
	{
		//フォーカスを当てるゲームオブジェクトをリストに保存する
		List<GameObject> result = new List<GameObject>();

		// Bars come first, then the back button, in vertical focus order; the list is empty until
		// CreateBarList runs, so Init refreshes focus afterwards.
		foreach( NameBar bar in m_BarList )
		{
			result.Add(bar.gameObject);
		}

		result.Add(m_BackButtonLabel.transform.parent.gameObject);

		return result;
	}
#endregion
}
