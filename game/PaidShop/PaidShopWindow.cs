/*
 * The paid shop window (ui/PaidShop/PaidShopWindow, opened by PaidShopManager). GetGachaCategory
 * tells on which of the shop's tabs a gacha is sold, from the gacha's own category. The close
 * button and the back key close it, which ends the manager.
 * While it is open the game's billing runs (BillingUtil): it starts with the window, receipts
 * still unpaid are settled, and it ends with the window. The stone packs that the store sells
 * (the products GooglePlayProductPriceSetting prices) are listed as copies of the product cell,
 * each named after its product id; tapping one buys it through the store, and BillingUtil tells
 * the player when the store did not sell it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PaidShop
{
	public class PaidShopWindow : UiPanelControl
	{
		/// <summary>ストアで販売する石の商品ID</summary>
		static readonly string[] StoreProductIds = { "stone100", "stone500", "stone1000", "stone2000", "stone5000", "stone10000" };

		/// <summary>商品セル（商品ごとに複製する）</summary>
		[SerializeField]
		private GameObject m_ProductCell;

		bool m_IsBillingReady;

		protected override void Awake()
		{
			base.Awake();
			inputEvent = () => Destroy(gameObject);
		}

		IEnumerator Start()
		{
			foreach (string productId in StoreProductIds)
			{
				Instantiate(m_ProductCell, m_ProductCell.transform.parent).name = productId;
			}
			m_ProductCell.SetActive(false);

			// 課金処理を開始し、未処理のレシートは消化する
			yield return BillingUtil.InitBilling(result => m_IsBillingReady = result, this);
			if (m_IsBillingReady && BillingUtil.ExistUnpaidReceipt())
			{
				yield return BillingUtil.RequestConsumeAllTask(fail_count => { });
			}
		}

		void OnDestroy()
		{
			BillingUtil.CloseBilling();
		}

		public override void OnChildClick(GameObject component)
		{
			if (component.name == "CloseButton")
			{
				Destroy(gameObject);
			}
			else if (m_IsBillingReady && Array.IndexOf(StoreProductIds, component.name) >= 0)
			{
				BillingUtil.RequestBillingStart(component.name);
			}
		}

		/// <summary>ガチャを置いているショップのカテゴリ</summary>
		public static PaidShopCategory GetGachaCategory(GachaDetailInfo gacha)
		{
			switch ((GachaCategory)gacha.category)
			{
				case GachaCategory.Equip:
					return PaidShopCategory.EquipGacha;
				case GachaCategory.Item:
					return PaidShopCategory.ItemGacha;
				case GachaCategory.Avatar:
					return PaidShopCategory.AvatarGacha;
				case GachaCategory.Beginner:
				case GachaCategory.BeginnerAvatar:
				case GachaCategory.BeginnerEquip:
				case GachaCategory.BeginnerItem:
				case GachaCategory.BeginnerPet:
					return PaidShopCategory.Beginner;
				default:
					return PaidShopCategory.Other;
			}
		}
	}
}
