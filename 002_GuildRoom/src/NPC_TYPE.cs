public static class NPC_TYPE
{
    public const int FURNITURE = 0;
    /// <summary>The job NPC (JobNPCJampManager leads novices to it): the job change and the job menu.</summary>
    public const int JOB = 8;
}
