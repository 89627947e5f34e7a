/*
 * Marks the screen area where a preview is drawn: it forwards drag events on its Graphic to an
 * assignable callback and tests whether a screen point falls inside its image rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// 3Dモデル表示基礎部分
	/// </summary>
	[RequireComponent(typeof(Graphic))]
	public class RenderBaseBehaviour : MonoBehaviour, IDragHandler
	{
		public System.Action<PointerEventData> DragFunc { private get; set; }
		[SerializeField]
		private RectTransform imageRectTrans;
		public RectTransform ImageRectTrans
		{
			get { return imageRectTrans; }
			set { imageRectTrans = value; }
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (null != DragFunc)
			{
				DragFunc(eventData);
			}
		}

		const float DOUBLE_TAP_INTERVAL = 0.3f;

		Vector2 minPos;
		Vector2 maxPos;

		public bool IsInRange(Vector3 pos)
		{
			Vector2 localPointmousePosRect = Vector2.zero;
			// Converts the point into the rect's local space through the UI camera; points on the
			// edges count as inside.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(imageRectTrans, pos, CanvasManager.instance.uiCamera, out localPointmousePosRect);
			minPos = this.imageRectTrans.rect.min;
			maxPos = this.imageRectTrans.rect.max;

			if (minPos.x <= localPointmousePosRect.x && maxPos.x >= localPointmousePosRect.x &&
				minPos.y <= localPointmousePosRect.y && maxPos.y >= localPointmousePosRect.y)
			{
				return true;
			}

			return false;
		}

		public void RemoveCallBack()
		{
			DragFunc = null;
		}

		/// <summary>
		/// Runs when the component is reset in the editor and fills an unset rect with this
		/// object's own RectTransform.
		/// </summary>
		private void Reset()
		{
			if (!imageRectTrans)
			{
				imageRectTrans = GetComponent<RectTransform>();
			}
		}
	}
}
