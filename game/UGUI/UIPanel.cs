/*
 * Base of the UGUI-side windows (dialogs). CanvasManager keeps them per layer and offers the
 * device back key to the newest active one first: OnBackKey returns true when the panel took the
 * key, which stops the search.
 */
using UnityEngine;

namespace UGUI
{
	public abstract class UIPanel : MonoBehaviour
	{
		public virtual bool OnBackKey()
		{
			return false;
		}
	}
}
