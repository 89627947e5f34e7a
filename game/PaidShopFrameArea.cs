/*
 * The frame of the paid shop screens that shows the player's gems and gacha tickets and whether
 * each can pay for the drawing shown (an unaffordable one is greyed). The numbers go to the child
 * labels "Gem" and "Ticket".
 */
using UnityEngine;
using UnityEngine.UI;

public class PaidShopFrameArea : MonoBehaviour
{
    public int gem { get; private set; }
    public int ticket { get; private set; }

    Text Label(string name)
    {
        Transform child = transform.Find(name);
        return child != null ? child.GetComponent<Text>() : null;
    }

    public void SetGem(int gem, int ticket)
    {
        this.gem = gem;
        this.ticket = ticket;
        Text gemLabel = Label("Gem");
        if (gemLabel != null)
        {
            gemLabel.text = CommonUtil.GetTextOfMoneyAmount(gem);
        }
        Text ticketLabel = Label("Ticket");
        if (ticketLabel != null)
        {
            ticketLabel.text = CommonUtil.GetTextOfMoneyAmount(ticket);
        }
    }

    /// <summary>gemOk / ticketOk non-zero: that currency can pay.</summary>
    public void SetGemEnable(int gemOk, int ticketOk)
    {
        Text gemLabel = Label("Gem");
        if (gemLabel != null)
        {
            gemLabel.color = gemOk != 0 ? Color.white : Color.gray;
        }
        Text ticketLabel = Label("Ticket");
        if (ticketLabel != null)
        {
            ticketLabel.color = ticketOk != 0 ? Color.white : Color.gray;
        }
    }
}
