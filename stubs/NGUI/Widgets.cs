// Stand-in for the NGUI UI kit (engine add-on): the drawn widgets. Nothing is drawn; each widget
// keeps what is set on it (text, sprite, colour, alpha, depth, pivot, enabled) so the game reads it
// back. As in the kit, a widget's size is its local scale (a label's scale is its font size).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Transform cachedTransform { get { return transform; } }

	// Sizes a widget to its source art; placeholder art has no size, so the scale stays as set.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount;
	[SerializeField] int mLineWidth;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	// The text as shown: colour codes removed when encoding is on, wrapped at lineWidth and cut
	// to maxLineCount lines.
	public string processedText { get { return string.Join("\n", Lines()); } }

	// Size in font units: x is the widest shown line in characters, y the number of lines.
	public Vector2 relativeSize
	{
		get
		{
			List<string> lines = Lines();
			int width = 0;
			foreach (string line in lines) width = Math.Max(width, line.Length);
			return new Vector2(width, lines.Count);
		}
	}

	// A character counts one font unit wide; lineWidth is in pixels, the x scale is the font size.
	List<string> Lines()
	{
		string shown = mEncoding ? NGUITools.StripSymbols(mText, "") : mText;
		float size = transform.localScale.x;
		int perLine = (mLineWidth > 0 && size > 0f) ? Math.Max(1, (int)(mLineWidth / size)) : int.MaxValue;
		List<string> lines = new List<string>();
		foreach (string raw in shown.Split('\n'))
		{
			string rest = raw;
			while (rest.Length > perLine) { lines.Add(rest.Substring(0, perLine)); rest = rest.Substring(perLine); }
			lines.Add(rest);
		}
		if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
		return lines;
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

// A sprite sheet: the named sprites and the material that holds their texture.
public class UIAtlas : MonoBehaviour
{
	public enum Coordinates { Pixels, TexCoords }

	[Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;

	public Material spriteMaterial { get { return material; } set { material = value; } }
	public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }
	public Coordinates coordinates { get { return mCoordinates; } set { mCoordinates = value; } }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		foreach (Sprite s in sprites) if (s.name == name) return s;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// Printed size in font units: a character counts one unit wide, a line one unit high.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		string shown = encoding ? NGUITools.StripSymbols(text ?? "", "") : (text ?? "");
		string[] lines = shown.Split('\n');
		int width = 0;
		foreach (string line in lines) width = Math.Max(width, line.Length);
		return new Vector2(width, lines.Length);
	}
}
