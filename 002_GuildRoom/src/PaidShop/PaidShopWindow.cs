/*
 * The paid shop window (ui/PaidShop/PaidShopWindow, opened by PaidShopManager). GetGachaCategory
 * tells on which of the shop's tabs a gacha is sold, from the gacha's own category. The close
 * button and the back key close it, which ends the manager.
 */
namespace PaidShop
{
	public class PaidShopWindow : UiPanelControl
	{
		protected override void Awake()
		{
			base.Awake();
			inputEvent = () => Destroy(gameObject);
		}

		public override void OnChildClick(UnityEngine.GameObject component)
		{
			if (component.name == "CloseButton")
			{
				Destroy(gameObject);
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
