public enum AuctionDisplayNo
{

}
