/*
 * One row of the inspection ranking list. Setting MetaData stores the row's data and at once
 * writes rank, name, level and score into the NGUI labels. Awake makes sure a UiComponentControl
 * exists, so Start can link it to the nearest parent UiPanelControl.
 */
using UnityEngine;

namespace InspectionRanking
{
	public class InspectionRankingBar : BarBase
	{
		[SerializeField]
		private UILabel m_ranking_label;

		[SerializeField]
		private UILabel m_name_label;

		[SerializeField]
		private UILabel m_level_label;

		[SerializeField]
		private UILabel m_inspection_label;

		/// <summary>
		/// Plain row data; fields that the chosen constructor leaves out keep their defaults, such
		/// as level 0 or id 0.
		/// </summary>
		public class InspectionBarMetaData
		{
			public int ranking;

			public int id;

			public string name;

			public int level;

			public int inspection;

			public InspectionBarMetaData()
			{
			}

			public InspectionBarMetaData(int ranking, string name, int inspection)
			{
				this.ranking = ranking;
				this.name = name;
				this.inspection = inspection;
			}

			public InspectionBarMetaData(int ranking, int id, string name, int inspection)
			{
				this.ranking = ranking;
				this.id = id;
				this.name = name;
				this.inspection = inspection;
			}

			public InspectionBarMetaData(int ranking, int id, string name, int level, int inspection)
			{
				this.ranking = ranking;
				this.id = id;
				this.name = name;
				this.level = level;
				this.inspection = inspection;
			}
		}

		private InspectionRankingBar.InspectionBarMetaData m_meta_data;

		public override object MetaData
		{
			get
			{
				return this.m_meta_data;
			}
			set
			{
				// The cast throws if the value is not an InspectionBarMetaData.
				this.m_meta_data = (InspectionRankingBar.InspectionBarMetaData)value;
				// Only ranks 1 to 10000 are printed as numbers; 0, negatives, or 10001 and above
				// show a fixed string-table text instead.
				if (this.m_meta_data.ranking > 0 && this.m_meta_data.ranking <= 10000)
				{
					this.m_ranking_label.text = this.m_meta_data.ranking.ToString();
				}
				else
				{
					this.m_ranking_label.text = StringTable.GetStringTable(StringTable.TableData.UI_XXXXX);
				}
				this.m_name_label.text = this.m_meta_data.name;
				this.m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LABEL_MAP_HIT), this.m_meta_data.level);
				this.m_inspection_label.text = this.m_meta_data.inspection.ToString();
			}
		}

		private void Awake()
		{
			if (base.gameObject.GetComponent<UiComponentControl>() == null)
			{
				base.gameObject.AddComponent<UiComponentControl>();
			}
		}

		private void Start()
		{
			// Runs after Awake, so the component is always present here.
			base.gameObject.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(base.gameObject);
		}
	}
}
