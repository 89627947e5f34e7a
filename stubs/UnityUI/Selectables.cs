// Stand-in for the engine's UI package (UnityEngine.UI): the controls. A host tap reaches a Button
// through the engine's event system as a pointer click; values are held and raised to listeners.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// Interactable unless switched off here or by a CanvasGroup above.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (!g.interactable) return false;
			return true;
		}

		// Makes this the event system's selected object.
		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	// Raises onClick on a click or submit while it is active, enabled and interactable.
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	// A scrolled view: its content slides inside the view. verticalNormalizedPosition runs 0..1
	// (1: the top) over the part of the content that overflows, moving the content's anchored position.
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		float Overflow { get { return m_Content == null ? 0f : Mathf.Max(0f, m_Content.rect.height - ((RectTransform)transform).rect.height); } }

		public float verticalNormalizedPosition
		{
			get
			{
				float overflow = Overflow;
				return overflow > 0f ? Mathf.Clamp01(1f - m_Content.anchoredPosition.y / overflow) : 0f;
			}
			set
			{
				if (m_Content == null) return;
				Vector2 p = m_Content.anchoredPosition;
				p.y = (1f - Mathf.Clamp01(value)) * Overflow;
				m_Content.anchoredPosition = p;
			}
		}
	}
}
