/*
 * The field's virtual stick (the main UI's stick): a finger put on it and moved gives
 * TouchButtonManager's stick 0 the direction from where it went down, a full tilt at
 * FullTiltDistance pixels; lifting the finger, or hiding the stick, lets it go back to the middle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
    public class TouchStick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        const float FullTiltDistance = 100f;

        public void OnPointerDown(PointerEventData eventData)
        {
            TouchButtonManager.SetAnalogData(0, Vector2.zero);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 tilt = (eventData.position - eventData.pressPosition) / FullTiltDistance;
            TouchButtonManager.SetAnalogData(0, tilt.sqrMagnitude > 1f ? tilt.normalized : tilt);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TouchButtonManager.SetAnalogData(0, Vector2.zero);
        }

        void OnDisable()
        {
            TouchButtonManager.SetAnalogData(0, Vector2.zero);
        }
    }
}
