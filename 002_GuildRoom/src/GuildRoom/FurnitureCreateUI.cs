/*
 * The furniture create panel: a create button that goes on to the create confirmation and a close
 * button that goes back to the housing window, both through ChangeWindowComponent. Awake adds the
 * components; SetWindowFactory hands them the factory, so it must run after Awake.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureCreateUI : MonoBehaviour
	{
		[SerializeField]
		protected GameObject furniture_create_button;
		[SerializeField]
		protected GameObject close_button;

		protected virtual void Awake()
		{
			furniture_create_button.AddComponent<ChangeWindowComponent>().Set( gameObject, ( int )WindowType.kCreateComfirmation );
			close_button.AddComponent<ChangeWindowComponent>().Set( gameObject, ( int )WindowType.kHousing );
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
			furniture_create_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
			close_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}
	}
}
