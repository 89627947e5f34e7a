/// <summary>The answer of the valuable-item confirmation: the window answers kConfirmationOK, its callers test YES (one value).</summary>
public enum ValuableItemConfirmationResult
{
    kConfirmationCancel = 0,
    kConfirmationOK = 1,
    YES = kConfirmationOK
}
