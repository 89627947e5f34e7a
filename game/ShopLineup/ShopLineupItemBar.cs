/*
 * One product of the gacha lineup: its item's icon, name and count text. A tap calls TapFunc
 * with the bar; ChangeColor shows it selected or not, SetCloseItem marks a product already
 * bought (greyed out), ResetSelectColor puts the plain look back.
 */
using System;
using UnityEngine;

namespace ShopLineup
{
	public class ShopLineupItemBar : MonoBehaviour
	{
		/// <summary>商品の種類</summary>
		public enum PRODUCT_TYPE
		{
			GACHA,
		}

		static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);
		static readonly Color CLOSE_COLOR = new Color32(121, 121, 121, 255);

		[SerializeField]
		UISprite m_IconSprite;
		[SerializeField]
		UILabel m_ItemNameText;
		[SerializeField]
		UILabel m_NumberText;
		[SerializeField]
		UISlicedSprite m_Background;

		ItemElement m_ItemElement;

		/// <summary>タップされた時</summary>
		public Action<ShopLineupItemBar> TapFunc;
		public int ProductID;
		public PaidShop.GachaPrize PrizeData;
		public PRODUCT_TYPE ProductType;

		public UILabel ItemNameText { get { return m_ItemNameText; } }
		public UILabel NumberText { get { return m_NumberText; } }

		public ItemElement ItemElement
		{
			get { return m_ItemElement; }
			set
			{
				m_ItemElement = value;
				if (value != null)
				{
					AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, value.iconPath);
					m_ItemNameText.text = value.jpName;
				}
			}
		}

		public void ChangeColor(bool select)
		{
			m_Background.color = select ? SELECT_COLOR : Color.white;
		}

		public void ResetSelectColor()
		{
			ChangeColor(false);
			m_IconSprite.color = Color.white;
		}

		/// <summary>購入済みの表示</summary>
		public void SetCloseItem()
		{
			m_Background.color = CLOSE_COLOR;
			m_IconSprite.color = CLOSE_COLOR;
		}

		void OnClick()
		{
			if (TapFunc != null)
			{
				TapFunc(this);
			}
		}
	}
}
