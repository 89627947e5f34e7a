/// <summary>
/// Four product situation codes, from dp_repair to second_job_change.
/// </summary>
public enum ProductSituationCodeType
{
    dp_repair,
    furniture_create,
    hair_salon,
    second_job_change
}
