/// <summary>
/// Listing number with no named values, used by the display list and AuctionDownloadRequest.
/// </summary>
public enum AuctionDisplayNo
{

}
