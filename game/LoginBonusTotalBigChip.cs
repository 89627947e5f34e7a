/*
 * A larger cumulative chip that adds an item name label and a count label. It colors them to
 * follow the stamp and dark states, and darkens itself when its scale tween ends.
 */
using UnityEngine;

public class LoginBonusTotalBigChip : LoginBonusTotalChip {
	[SerializeField]
	private UILabel labelItemName;
	[SerializeField]
	private UILabel labelItemCount;

	/// <summary>
	/// Replaces the base setter: writes the formatted day to m_DayLabel when present and stores
	/// m_day without calling base.
	/// </summary>
	public override int Day {
		set {
			if( m_DayLabel != null ) {
				m_DayLabel.text = string.Format(
						StringTable.GetStringTable(StringTable.TableData.SERARCH_71), value);
			}
			m_day = value;
		}
	}

	public override int Count {
		set {
			base.Count = value;
			if (labelItemCount != null) {
				labelItemCount.text = "×" + value;
			}
		}
	}

	public override void SetBonusInfo(LoginBonussElement bonus, int day, int totalLoginGainCnt, bool is2ndCycle) {
		base.SetBonusInfo(bonus, day, totalLoginGainCnt, is2ndCycle);

		if (bonus != null) {
			int nItemNo = bonus.item_no;
			int nItemNum = bonus.item_num;
			int nCoin = bonus.gain_shop_coin;
			int nTicket = bonus.gain_gacha_ticket;

			// The values start from the element, and GetBonusDetailInfo may change them through
			// ref for the second cycle. The name comes from the item, else the coin text, else the
			// ticket text, and stays unchanged if none is positive.
			bonus.GetBonusDetailInfo(is2ndCycle, ref nItemNo, ref nItemNum, ref nCoin, ref nTicket);

			if (nItemNo > 0) {
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(nItemNo);
				if (itemElement != null) {
					if (labelItemName != null) {
						labelItemName.text = itemElement.jpName;
					}
				}
			}
			else if (nCoin > 0) {
				if (labelItemName != null) {
					labelItemName.text = StringTable.GetStringTable(StringTable.TableData.SERARCH_72);
				}
			}
			else if (nTicket > 0) {
				if (labelItemName != null) {
					labelItemName.text = StringTable.GetStringTable(StringTable.TableData.SERARCH_73);
				}
			}
		}
	}

	public override void StampIcon_SetHide(bool _hide) {
		base.StampIcon_SetHide(_hide);

		Color c1 = Color.white;
		Color c2 = Color.yellow;

		// While the stamp icon is shown both labels turn gray; when it is hidden the name is white
		// and the count yellow.
		if (!_hide) {
			c1 = c2 = Color.gray;
		}

		if (labelItemName != null) {
			labelItemName.color = c1;
		}
		if (labelItemCount != null) {
			labelItemCount.color = c2;
		}
	}

	public override void ChangeColorImage(bool isDark) {
		base.ChangeColorImage(isDark);

		Color c1 = Color.white;
		Color c2 = Color.yellow;

		if (isDark) {
			c1 = c2 = Color.gray;
		}

		if (labelItemName != null) {
			labelItemName.color = c1;
		}
		if (labelItemCount != null) {
			labelItemCount.color = c2;
		}
	}

	/// <summary>
	/// The chip is darkened once its scale tween ends.
	/// </summary>
	protected override void OnTweenScaleFinish() {
		base.OnTweenScaleFinish();
		ChangeColorImage(true);
	}

}
