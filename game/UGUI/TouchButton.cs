/*
 * Turns pointer down and up events, optional polled input and disabling into single press and
 * release notifications. PressExec tracks isPress, so each press raises ButtonDownExecEvent once
 * and each release raises ButtonUpExecEvent once, whatever the source. While logged in, Update
 * polls the override events and marks this button's type as current in TouchButtonManager on every
 * frame it is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace UGUI
{
	public class TouchButton : MonoBehaviour,
							   IPointerDownHandler, 
							   IPointerUpHandler{
		
		/// <summary>
		/// The override events are polled only when both have handlers.
		/// </summary>
		public delegate bool ButtonInputEvent();
		/// <summary>
		/// ボタンを押したイベントを上書きしたい場合に使用
		/// trueを返すと強制的にボタンを押したことになる
		/// </summary>
		public event ButtonInputEvent ButtonDownEvent;

		/// <summary>
		/// ボタンを離したイベントを上書きしたい場合に使用
		/// trueを返すと強制的にボタンを離したことになる
		/// </summary>
		public event ButtonInputEvent ButtonUpEvent;

		public delegate void ButtonEvent();	
		/// <summary>
		/// ボタンが押された時に実行したいイベント
		/// </summary>
		public event ButtonEvent ButtonDownExecEvent;	
	
		/// <summary>
		/// ボタンが離された時に実行したいイベント
		/// </summary>
		public event ButtonEvent ButtonUpExecEvent;
	
		[SerializeField]
		protected TouchButtonManager.ButtonType buttonType;
		/// <summary>
		/// Current press state. PressExec uses it to drop repeated downs and ups.
		/// </summary>
		protected bool				        	isPress = false;

		protected virtual void Update()
		{
			// No polling and no TouchButtonManager marking while logged out.
			if (NetManager.inst == null ||
				!NetManager.inst.isLogin)
			{
				return;
			}

			UpdateInputEvent();

			if( isPress )
			{
				TouchButtonManager.SetNow( buttonType );
			}
		}

		/// <summary>
		/// Disabling during a press raises a release, so listeners do not keep a stuck press.
		/// </summary>
		protected virtual void OnDisable()
		{
			PressExec(false);
		}

		//========================================================================
		//
		// Button Event
		//
		//========================================================================
		public void OnPointerDown(PointerEventData eventData)
		{
			PressExec(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			PressExec(false);
		}

		//========================================================================
		//
		// Input Event
		//
		//========================================================================
		private void UpdateInputEvent()
		{
			if (ButtonDownEvent == null || ButtonUpEvent == null)
			{
				return;
			}

			// Down takes precedence. Release is polled only when the down override returns false.
			if (ButtonDownEvent())
			{
				PressExec(true);
			}
			else if (ButtonUpEvent())
			{
				PressExec(false);
			}
		}

		//========================================================================
		//
		// Press exec
		//
		//========================================================================
		private void PressExec(bool press)
		{
			if (press)
			{
				// A repeated down while pressed raises nothing.
				if (isPress)
				{
					return;
				}
				isPress = true;
				if(ButtonDownExecEvent != null)
				{
					ButtonDownExecEvent();
				}
			}
			else
			{
				// An up without a prior press raises nothing.
				if (!isPress)
				{
					return;
				}

				isPress = false;

				if (ButtonUpExecEvent != null)
				{
					ButtonUpExecEvent();
				}
			}
		}
	}
}
