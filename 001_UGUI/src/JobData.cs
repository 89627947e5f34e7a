using System.Collections.Generic;

/// <summary>
/// The jobs (table file JobData: id, name, shortname, jobRank, formerJobId, weaponCategory, defAttackSkillNo, descript).
/// jobRank 0 is the novice every character starts as; a job's formerJobId is the job it is changed from.
/// </summary>
public class JobData : DatTable<JobElement>
{
	public const int THIRD_JOB_RANK = 2;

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
