/*
 * The "connecting" dialog shown while a request is on the way; at most one lives at a time
 * (Inst). While it exists, the back key is not handed out and windows ignore clicks. Its kinds
 * say how their message is shown (labelText), how they go away (Destroy) and whether they block
 * the screen (SetModal).
 */
using UnityEngine;

public abstract class ConnectingDialogBase : MonoBehaviour
{
	public static ConnectingDialogBase Inst { get; protected set; }

	public static bool IsExist
	{
		get { return Inst != null; }
	}

	protected abstract string labelText { get; set; }

	protected virtual void Awake()
	{
		Inst = this;
	}

	protected virtual void OnDestroy()
	{
		if (Inst == this)
		{
			Inst = null;
		}
	}

	public virtual void Destroy()
	{
		Inst = null;
		Destroy(gameObject);
	}

	public virtual void SetModal()
	{
	}
}
