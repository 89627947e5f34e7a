/*
 * Unit campaigns (a campaign one player of a party or guild applies for everyone): the data of a
 * campaign bar — the campaign, whether someone applied it and who — and the detail text of a
 * campaign.
 */
public class UnitCampaignControl
{
    /// <summary>A campaign as a bar of the campaign window shows it.</summary>
    public class UnitCampaignBarData
    {
        public UnitCampaignElement element;
        public bool isApplied;
        public int appliedPlayerNo;
    }

    /// <summary>The campaign's name and description, and who applied it.</summary>
    public static string CreateDetailText(UnitCampaignBarData data)
    {
        if (data == null || data.element == null)
        {
            return string.Empty;
        }
        string text = data.element.name + "\n" + data.element.description;
        if (data.isApplied)
        {
            text += "\n(" + data.appliedPlayerNo + ")";
        }
        return text;
    }
}
