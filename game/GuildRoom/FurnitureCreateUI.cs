/*
 * The furniture create panel: a create button that goes on to the create confirmation and a close
 * button that goes back to the housing window, both through ChangeWindowComponent. Awake adds the
 * components (a panel that replaces them with its own kind does so in its Awake); SetWindowFactory
 * hands them the factory and their windows, so it must run after Awake.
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
			ChangeWindowComponent create = furniture_create_button.GetComponent<ChangeWindowComponent>();
			create.window_factory = factory;
			create.next_window_type = ( int )WindowType.kCreateComfirmation;
			ChangeWindowComponent close = close_button.GetComponent<ChangeWindowComponent>();
			close.window_factory = factory;
			close.next_window_type = ( int )WindowType.kHousing;
		}
	}
}
