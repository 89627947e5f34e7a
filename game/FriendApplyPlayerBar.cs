/*
 * Fills one row of an application list from whichever data the caller assigns: a pending friend or
 * party application, a character profile, or a guild application. Each setter writes straight into
 * the serialized labels, so assigning one kind of data overwrites what an earlier setter showed,
 * while labels that setter does not touch keep their previous text.
 */
using UnityEngine;

public class FriendApplyPlayerBar : MonoBehaviour
{
	[SerializeField]UILabel m_NameLabel;
	[SerializeField]UILabel m_LevelLabel;
	[SerializeField]UILabel m_JobLabel;
	[SerializeField]UILabel m_NewLabel;
	[SerializeField]UILabel m_Label;
	[SerializeField]UILabel m_IDLabel;

	FriendManager.ApplyInfo m_ApplyInfo;
	public FriendManager.ApplyInfo _ApplyInfo{
		get{return m_ApplyInfo;}
		set{
			m_ApplyInfo = value;
			m_NameLabel.text = m_ApplyInfo.name;
			// Only the name, the new marker and the number label are set here; the level and job
			// labels keep whatever they already held.
			IsNew = (m_ApplyInfo.newOld == FriendManager.ApplyInfo.NewOld.New);
			m_IDLabel.text = string.Format (StringTable.TrimDoubleQuotes(
				StringTable.GetStringTable(StringTable.TableData.NUMBER_MARK))
				, m_ApplyInfo.playerNo);
		}
	}

	ApplyCheckExec.BarKind m_Kind;
	public ApplyCheckExec.BarKind Kind{
		get{return m_Kind;}
		set{m_Kind = value;}
	}


	public bool IsNew{
		set{m_NewLabel.enabled = value;}
	}

	bool m_DeleteFlag = false;
	public bool IsDeleteFlag{
		get{return m_DeleteFlag;}
	}

	public GetCharacterProfileRespons.CharacterProfileInfo Profile{
		set{
			// A job number of zero or below is treated as a missing character. The row shows a
			// fixed table string instead of a name, blanks the other labels and sets IsDeleteFlag.
			// No code in this class sets that flag back to false.
			if (value.job_no <= 0) {
				m_Label.enabled = false;
				m_NameLabel.text = StringTable.GetStringTable (StringTable.TableData.OTHER_WINDOW);
				m_LevelLabel.text = string.Empty;
				m_JobLabel.text = string.Empty;
				m_IDLabel.text = string.Empty;
				m_DeleteFlag = true;
				return;
			}
			m_Label.enabled = true;
			m_NameLabel.text = value.character_name;
			m_LevelLabel.text = value.level.ToString ();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName (value.job_no);
			m_IDLabel.text = string.Format (StringTable.TrimDoubleQuotes (StringTable.GetStringTable (StringTable.TableData.NUMBER_MARK)), value.character_no);
		}
	}


	GuildApplicationListRespons.GuildApplicationInfo m_GuildApplyInfo;
	public GuildApplicationListRespons.GuildApplicationInfo _GuildApplyInfo{
		get{return m_GuildApplyInfo;}
		set{
			m_GuildApplyInfo = value;
			// When master_trust is set, the extra label is hidden and the level is left blank; the
			// job and number are still shown.
			m_Label.enabled = m_GuildApplyInfo.master_trust?false:true;
			m_NameLabel.text = m_GuildApplyInfo.name;
			m_LevelLabel.text = m_GuildApplyInfo.master_trust?string.Empty:m_GuildApplyInfo.lv.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_GuildApplyInfo.job_no);
			m_IDLabel.text = string.Format (StringTable.TrimDoubleQuotes(
				StringTable.GetStringTable(StringTable.TableData.NUMBER_MARK))
				, m_GuildApplyInfo.charactor_no);
		}
	}
}
