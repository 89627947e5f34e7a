/// <summary>
/// Bid number with no named values, given as start_bid_no of AuctionBidListRequest.
/// </summary>
public enum AuctionBidNo
{

}
