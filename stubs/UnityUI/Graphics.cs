// Stand-in for the engine's UI package (UnityEngine.UI): the drawn elements and the canvas scaler.
// Nothing is drawn; each keeps what is set on it (text, colour, texture) so the game reads it back.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] bool m_BestFit;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	// Scales a canvas to the screen from a reference resolution.
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}
}
