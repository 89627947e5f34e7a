/// <summary>A job's rank (JobData.jobRank) after the novice's 0: a first job, then a second job.</summary>
public enum EJobRank
{
    FIRST_GRADUATE = 1,
    SECONDARY_GRADUATE = 2
}
