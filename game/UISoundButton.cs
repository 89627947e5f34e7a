/*
 * Plays a button's click sound (its audio source) when the button is clicked. The pickup event
 * window removes it from its banner so the banner clicks silently.
 */
using UnityEngine;

public class UISoundButton : MonoBehaviour
{
	[SerializeField]
	AudioSource m_Sound;

	void OnClick()
	{
		if (m_Sound != null)
		{
			m_Sound.Play();
		}
	}
}
