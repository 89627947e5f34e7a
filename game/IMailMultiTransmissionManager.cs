/// <summary>Sends one mail to many receivers at once (MailGuildTransmissionManager: the whole guild).</summary>
public interface IMailMultiTransmissionManager
{
    void Transmission(System.Action<ServerApiResult> dst, string subject, string message);
}
