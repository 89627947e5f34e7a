/*
 * One row of the status-effect list of My Page: an item buff, a shop course, a party bonus or the
 * total. The row shows a name and, unless TimeHide, the time left; the window reads its effects
 * (EffectList from the buff data, or the text lines of SpecialEffectList) and its times to fill
 * the detail list. TimeUse and TimeAbsUse count on while the row lives, so the times shown by the
 * window keep running down.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyPageStatusEffectBar : MonoBehaviour
{
	/// <summary>ショップコースの種類</summary>
	public enum SetShopCourseParameterType
	{
		Course300,
		Course500,
		Course700,
		CourseAll,
	}

	const string kPercentFormat = "{0} +{1}%";
	const string kCountFormat = "{0} +{1}";
	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_TimeLabel;
	[SerializeField]
	UISlicedSprite m_Background;

	/// <summary>バフの効果（バフでない行は null）</summary>
	public BuffExElementList EffectList { get; private set; }
	/// <summary>文字で出す効果</summary>
	public List<string> SpecialEffectList { get; private set; }
	/// <summary>経過時間（秒）</summary>
	public float TimeUse { get; private set; }
	/// <summary>絶対時間の効果の経過時間（秒）</summary>
	public float TimeAbsUse { get; private set; }
	/// <summary>絶対時間の効果の長さ（秒）</summary>
	public int TimeAbsEnd { get; private set; }
	/// <summary>効果の長さ（秒）</summary>
	public int TimeEnd { get; private set; }
	/// <summary>残り時間を出さない</summary>
	public bool TimeHide { get; set; }
	/// <summary>合計の行か</summary>
	public bool isTotal { get; set; }

	void Awake()
	{
		SpecialEffectList = new List<string>();
	}

	void Update()
	{
		TimeUse += Time.deltaTime;
		TimeAbsUse += Time.deltaTime;
		UpdateTimeLabel();
	}

	void UpdateTimeLabel()
	{
		int rest = Mathf.Max(0, TimeEnd - (int)TimeUse);
		m_TimeLabel.enabled = !TimeHide && TimeEnd > 0;
		m_TimeLabel.text = CommonApi.GetRestTimeText(System.TimeSpan.FromSeconds(rest), false);
	}

	void Clear(string name)
	{
		m_NameLabel.text = name;
		EffectList = null;
		SpecialEffectList = new List<string>();
		TimeUse = TimeAbsUse = 0f;
		TimeEnd = TimeAbsEnd = 0;
		TimeHide = false;
	}

	/// <summary>アイテムのバフの行</summary>
	public void SetParameter(int index, int id, int time_end, int time_use, int item_no, int time_abs_end, int time_abs_use)
	{
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
		Clear(item != null ? item.jpName : string.Empty);
		EffectList = GlobalResources.GLOBAL_RESOURCES.buffExData.find(id);
		TimeEnd = time_end;
		TimeUse = time_use;
		TimeAbsEnd = time_abs_end;
		TimeAbsUse = time_abs_use;
		UpdateTimeLabel();
	}

	/// <summary>名前と残り時間（0 なら時間なし）だけの行</summary>
	public void SetParameter(string name, int time)
	{
		Clear(name);
		TimeEnd = time;
		TimeHide = time <= 0;
		UpdateTimeLabel();
	}

	/// <summary>ショップコースの行（絶対時間）</summary>
	public void SetShopCourseParameter(SetShopCourseParameterType type, string name, int time_abs_end, int time_abs_use)
	{
		Clear(name);
		TimeAbsEnd = time_abs_end;
		TimeAbsUse = time_abs_use;
		TimeEnd = time_abs_end - time_abs_use;
		TimeHide = type == SetShopCourseParameterType.CourseAll;
		UpdateTimeLabel();
	}

	/// <summary>パーティボーナスの効果（経験値、職業経験値、素材の増加率）</summary>
	public void SetPartyBonusParameter(int exp, int job_exp, int drop)
	{
		SpecialEffectList = new List<string>
		{
			string.Format(kPercentFormat, "EXP", exp),
			string.Format(kPercentFormat, "JOB EXP", job_exp),
			string.Format(kPercentFormat, "DROP", drop),
		};
	}

	/// <summary>合計の効果（0 の項目は出さない、全コース中は上限の項目も出す）</summary>
	public void SetTotalBonusParameter(int exp, int job_exp, int drop, int bag_capacity, int auction_capacity, int trade, int mail, int bag_stack, int warehouse_stack, int short_cut_max_page, bool is_all_course)
	{
		SpecialEffectList = new List<string>();
		AddLine(kPercentFormat, "EXP", exp);
		AddLine(kPercentFormat, "JOB EXP", job_exp);
		AddLine(kPercentFormat, "DROP", drop);
		AddLine(kCountFormat, "BAG", bag_capacity);
		AddLine(kCountFormat, "STALL", auction_capacity);
		AddLine(kCountFormat, "TRADE", trade);
		AddLine(kCountFormat, "MAIL", mail);
		AddLine(kCountFormat, "BAG STACK", bag_stack);
		AddLine(kCountFormat, "WAREHOUSE STACK", warehouse_stack);
		AddLine(kCountFormat, "SHORTCUT PAGE", short_cut_max_page);
		if (is_all_course)
		{
			SpecialEffectList.Add(StringTable.GetStringTable(StringTable.TableData.MyPage_CourseAll));
		}
	}

	void AddLine(string format, string name, int value)
	{
		if (value != 0)
		{
			SpecialEffectList.Add(string.Format(format, name, value));
		}
	}

	public void SetSelect(bool select)
	{
		m_Background.color = select ? SELECT_COLOR : Color.white;
	}
}
