/*
 * The window where materials are chosen before furniture is made; its furniture create panel is
 * part of the prefab, and a click on the panel's buttons runs their command.
 */
using UnityEngine;

namespace GuildRoom
{
	public class MaterialSelectWindow : UiPanelControl
	{
		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}
	}
}
