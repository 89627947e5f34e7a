using System.Collections.Generic;

/// <summary>
/// The jobs (table file JobData: id, name, shortname, jobRank, formerJobId, weaponCategory, defAttackSkillNo, descript,
/// basicAvatarDisplayMan, basicAvatarDisplayWoman).
/// jobRank 0 is the novice every character starts as; a job's formerJobId is the job it is changed from.
/// A basic avatar column lists the item numbers of the job's own look for that sex: head, tops, bottoms, right weapon,
/// left weapon. The avatar code reads them as the worn items (the *_id_org fields) and as the default parts that a
/// look without a model of its own falls back to (the *_id fields, which avatargen looks up in itemData).
/// </summary>
public class JobData : DatTable<JobElement>
{
	public const int THIRD_JOB_RANK = 3;

	public override void Load(string text)
	{
		base.Load(text);
		var header = new List<string>(text.Replace("\r", string.Empty).Split('\n')[0].Split('\t'));
		int man = header.IndexOf("basicAvatarDisplayMan");
		int woman = header.IndexOf("basicAvatarDisplayWoman");
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].basicAvatarDisplayMan = BasicAvatar(0, man >= 0 && man < rows[i].Length ? rows[i][man] : null);
			elements[i].basicAvatarDisplayWoman = BasicAvatar(1, woman >= 0 && woman < rows[i].Length ? rows[i][woman] : null);
		}
	}

	static AvatarDisplay BasicAvatar(int sex, string cell)
	{
		var ids = (int[])ParseValue(cell, typeof(int[]));
		System.Array.Resize(ref ids, 5);
		return new AvatarDisplay
		{
			sex_no = sex,
			head_id_org = ids[0], head_id = ids[0],
			tops_id_org = ids[1], tops_id = ids[1],
			bottoms_id_org = ids[2], bottoms_id = ids[2],
			rightweapon_id_org = ids[3], rightweapon_id = ids[3],
			leftweapon_id_org = ids[4], leftweapon_id = ids[4],
		};
	}

	public JobElement FindByJobID(int jobId)
	{
		return System.Array.Find(elements, e => e.id == jobId);
	}

	public JobElement FindByIndex(int index)
	{
		return index >= 0 && index < elements.Length ? elements[index] : null;
	}

	public int GetElementCount()
	{
		return elements.Length;
	}

	public int GetJobIndex(int jobId)
	{
		return System.Array.FindIndex(elements, e => e.id == jobId);
	}

	public JobElement GetNovice()
	{
		return System.Array.Find(elements, e => e.jobRank == 0);
	}

	/// <summary>The job at the root of a job's line (following formerJobId down to a job without one).</summary>
	public JobElement GetBaseJob(int jobId)
	{
		var job = FindByJobID(jobId);
		while (job != null && job.formerJobId != 0)
		{
			var former = FindByJobID(job.formerJobId);
			if (former == null || former.jobRank == 0) break;
			job = former;
		}
		return job;
	}

	public string GetFullName(int jobId)
	{
		var job = FindByJobID(jobId);
		return job != null ? job.name : string.Empty;
	}

	public string GetShortName(int jobId)
	{
		var job = FindByJobID(jobId);
		return job != null ? job.shortname : string.Empty;
	}

	/// <summary>The jobs that a job changes into.</summary>
	public JobElement[] FindElementsByFormer(int formerJobId)
	{
		return System.Array.FindAll(elements, e => e.formerJobId == formerJobId);
	}

	/// <summary>The third jobs that a second job changes into.</summary>
	public List<JobElement> GetThirdJobElements(int jobId)
	{
		return new List<JobElement>(System.Array.FindAll(elements, e => e.formerJobId == jobId && e.jobRank == THIRD_JOB_RANK));
	}
}
