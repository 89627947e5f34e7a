/*
 * One card of the gacha drawing: the prize it hides, its item, whether it is closed, turning or
 * open, the effects on its back and front, and a click event that passes the card.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GachaDirectionCard : MonoBehaviour, IPointerClickHandler
{
    public enum State
    {
        Closed,
        Opening,
        Opened,
    }

    [System.Serializable]
    public class CardEvent : UnityEvent<GachaDirectionCard>
    {
    }

    const string PREFAB_PATH = "UGUI/GachaDirection/GachaDirectionCard";

    public State openState;
    public ItemElement itemElement;
    public GachaProductObtain prizeElement;
    public GameObject backEffect;
    public GameObject frontEffect;
    public CardEvent onClick = new CardEvent();

    public static GachaDirectionCard Create(Transform parent)
    {
        GachaDirectionCard card = UGUI.UIUtil.CreateUI<GachaDirectionCard>(PREFAB_PATH, parent);
        if (card == null)
        {
            card = new GameObject("GachaDirectionCard", typeof(RectTransform)).AddComponent<GachaDirectionCard>();
            card.transform.SetParent(parent, false);
        }
        return card;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.Invoke(this);
    }
}
