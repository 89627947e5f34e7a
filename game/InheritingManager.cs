/*
 * Drives the account carry-over flow on a temporary GameObject that Execute and ExecuteSms create
 * and destroy around the coroutine. The normal flow loops through the carry-over prompt, a choice
 * between registering a new account or linking an existing one, and then the chosen auth step. It
 * returns to the prompt whenever the choice is cancelled or the step fails. The SMS flow skips the
 * prompt and makes a single attempt, and both flows report the outcome through the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UGUI;

using auth;

using Avabel.Context;

public class InheritingManager : MonoBehaviour
{
	static protected InheritingManager Create()
	{
		var gameObject = new GameObject("InheritinManager");
		var manager = gameObject.AddComponent<InheritingManager>();
		return manager;
	}

	public static IEnumerator Execute(Action<bool> dest)
	{
		var manager = Create();

		// Yielding the Coroutine waits for the whole flow to finish before the host object is
		// destroyed.
		yield return manager.StartInherit(dest);

		Destroy(manager.gameObject);
	}

	protected virtual Coroutine StartInherit(Action<bool> dest)
	{
		return StartCoroutine(StartInheritInternal(dest));
	}

	protected virtual IEnumerator StartInheritInternal(Action<bool> dest)
	{
		var isInherit = false;

		while (true)
		{

			yield return InheritingMainWindow.ShowWindow(res => isInherit = res);

			// Declining at the prompt is the only way out of the loop without success, and it
			// reports false.
			if (!isInherit)
			{
				break;
			}

			AuthManager.AuthMethodType? actionType = null;
            
			yield return SelectSignInWindow.ShowWindow(() => actionType = AuthManager.AuthMethodType.Register,
				() => actionType = AuthManager.AuthMethodType.Calling);

			// Closing the sign-in window without a choice returns to the carry-over prompt.
			if (actionType == null)
			{
				continue;
			}

			switch (actionType.Value)
			{
				case AuthManager.AuthMethodType.Register:
				// Registration counts as success only when the result is ClosedByWeb, and linking
				// only when it is CallingSuccess.
				yield return AlvotoAuthService.RegisterAccount(res => isInherit = res == AuthManager.AuthResultCode.ClosedByWeb);
				break;

				case AuthManager.AuthMethodType.Calling:
				yield return AlvotoAuthService.CallingAccount(res => isInherit = res == AuthManager.AuthResultCode.CallingSuccess);
				break;
			}

			// After a failed auth step the loop shows the carry-over prompt again.
			if (isInherit)
			{
				break;
			}
		}

		if (dest != null)
		{
			dest(isInherit);
		}
	}

	public static IEnumerator ExecuteSms(Action<bool> dest)
	{
		var manager = Create();

		yield return manager.StartSmsInherit(dest);

		Destroy(manager.gameObject);
	}

	protected virtual Coroutine StartSmsInherit(Action<bool> dest)
	{
		return StartCoroutine(StartSmsInheritInternal(dest, true, false, true));
	}

	protected virtual IEnumerator StartSmsInheritInternal(Action<bool> dest, bool isAccount, bool isGoogleSignIn, bool isSms)
	{
		var isInherit = false;
		AuthManager.AuthMethodType? actionType = null;
            
		yield return SelectSignInWindow.ShowWindow(() => actionType = AuthManager.AuthMethodType.Register,
			() => actionType = AuthManager.AuthMethodType.Calling);

		// Cancelling the choice ends the SMS flow at once and reports false.
		if (actionType == null)
		{
			if (dest != null)
			{
				dest(isInherit);
			}
			yield break;
		}

		switch (actionType.Value)
		{
			case AuthManager.AuthMethodType.Register:
			yield return AlvotoAuthService.RegisterAccount(res => isInherit = res == AuthManager.AuthResultCode.ClosedByWeb);
			break;

			case AuthManager.AuthMethodType.Calling:
			yield return AlvotoAuthService.CallingAccount(res => isInherit = res == AuthManager.AuthResultCode.CallingSuccess);
			break;
		}
        
		if (dest != null)
		{
			dest(isInherit);
		}
	}
}
