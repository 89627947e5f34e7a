/*
 * Keeps the sale notice of the field: the gachas on sale (manager.allGachaInfoList; null until
 * the sale information has been read) and the sale icon of the menu, which ResetIcon takes away
 * when the field is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoticeSaleExec : MonoBehaviour
{
	/// <summary>セール中のガチャの情報</summary>
	public class SaleInfo
	{
		/// <summary>未取得なら null</summary>
		public List<PaidShop.GachaDetailInfo> allGachaInfoList;
	}

	readonly SaleInfo m_Manager = new SaleInfo();

	public SaleInfo manager { get { return m_Manager; } }

	public void ResetIcon()
	{
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Sale);
	}
}
