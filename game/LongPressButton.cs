/*
 * Unity UI button that tells a tap from a long press: a press held kLongPressTime seconds raises
 * onLongPressEnable (and no click); a shorter press raises onClick when it is released as a
 * click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public const float kLongPressTime = 0.5f;

	readonly UnityEvent m_OnClick = new UnityEvent();
	readonly UnityEvent m_OnLongPressEnable = new UnityEvent();

	bool m_IsPressed;
	bool m_IsLongPressed;
	float m_PressTime;

	public UnityEvent onClick { get { return m_OnClick; } }
	public UnityEvent onLongPressEnable { get { return m_OnLongPressEnable; } }

	public void OnPointerDown(PointerEventData eventData)
	{
		m_IsPressed = true;
		m_IsLongPressed = false;
		m_PressTime = Time.unscaledTime;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_IsPressed = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!m_IsLongPressed)
		{
			m_OnClick.Invoke();
		}
	}

	void Update()
	{
		if (m_IsPressed && !m_IsLongPressed && Time.unscaledTime - m_PressTime >= kLongPressTime)
		{
			m_IsLongPressed = true;
			m_OnLongPressEnable.Invoke();
		}
	}
}
