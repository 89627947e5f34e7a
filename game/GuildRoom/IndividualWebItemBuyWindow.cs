/*
 * Guild room form of the web item buy dialog: Init stores the callback and item number, sets the
 * furniture-create situation and starts the info refresh, so the object must be active.
 */
namespace GuildRoom
{

    public class IndividualWebItemBuyWindow : IndividualWebItemBuyDialog
    {
        public static readonly string kResourcePath = "ui/GuildRoom/IndividualWebItemBuyWindow";

        public IndividualWebItemBuyWindow()
        {
        }

        public void Init(System.Action<GameConstants.WindowResult> result, int item_no)
        {
            m_Result = result;
            m_ItemNo = item_no;
            SetStuetion(ProductSituationCodeType.furniture_create);
            StartCoroutine(InfoUpdate());
        }

    }
}
