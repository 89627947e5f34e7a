/*
 * Base of the Unity UI buttons that report a click with themselves: a click or submit on the
 * object raises onClick with the derived component (T), so a list can hand one handler to all
 * its buttons.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
    public abstract class ButtonControlBase<T> : MonoBehaviour, IPointerClickHandler, ISubmitHandler where T : ButtonControlBase<T>
    {
        [Serializable]
        public class ClickEvent : UnityEvent<T>
        {
        }

        private readonly ClickEvent _onClick = new ClickEvent();

        public ClickEvent onClick
        {
            get { return _onClick; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.onClick.Invoke((T)this);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            this.onClick.Invoke((T)this);
        }
    }
}
