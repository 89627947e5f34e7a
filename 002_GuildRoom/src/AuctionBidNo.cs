public enum AuctionBidNo
{

}
