/*
 * A holder for effects shown over the UI: AddEffect starts a named effect after the wait time and
 * puts it under this object, then hands it to dst, so the effect goes when its window goes.
 */
using System;
using UnityEngine;

public class UIEffect : MonoBehaviour
{
	public static UIEffect Create()
	{
		return new GameObject( "UIEffect" ).AddComponent<UIEffect>();
	}

	public void AddEffect( Action<EffectController> dst, string effect_name, float wait_time, float reset_time )
	{
		EffectManager.StartEffect( effect =>
		{
			// No effect of that name: nothing was started, so there is nothing to hand on.
			if( effect == null )
			{
				return;
			}
			effect.transform.parent = this.transform;
			if( dst != null )
			{
				dst( effect );
			}
		}, effect_name, reset_time, wait_time );
	}
}
