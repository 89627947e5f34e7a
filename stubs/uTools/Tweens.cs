// Stand-in for uTools, an outside tween library for the engine's UI (the first commit holds only
// its enums, 001_UGUI/src/uTools/Types.cs). Tweens move their value from 'from' to 'to' over
// 'duration' seconds of the engine's (virtual) time after 'delay', in Update, and raise onFinished.
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	public abstract class Tweener : MonoBehaviour
	{
		public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		public float delay;
		public float duration = 1f;
		public UnityEvent onFinished = new UnityEvent();

		float mFactor;
		float mDelayLeft;
		int mDirection = 1;

		public float factor { get { return mFactor; } }

		void Update()
		{
			float dt = Time.deltaTime;
			if (mDelayLeft > 0f)
			{
				mDelayLeft -= dt;
				if (mDelayLeft > 0f) return;
				dt = -mDelayLeft;
			}
			mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
			if (mFactor >= 1f || mFactor <= 0f)
			{
				mFactor = Mathf.Clamp01(mFactor);
				Sample(mFactor, true);
				enabled = false;
				onFinished.Invoke();
			}
			else Sample(mFactor, false);
		}

		// Applies the value at the given point (0..1).
		public void Sample(float factor, bool isFinished)
		{
			mFactor = Mathf.Clamp01(factor);
			float val = (animationCurve != null && animationCurve.length > 0) ? animationCurve.Evaluate(mFactor) : mFactor;
			OnUpdate(val, isFinished);
		}

		public void Play(bool forward)
		{
			mDirection = forward ? 1 : -1;
			mDelayLeft = delay;
			enabled = true;
		}

		public void PlayForward() { Play(true); }

		public void PlayReverse() { Play(false); }

		// Back to the start, showing the 'from' value.
		public void ResetToBeginning()
		{
			Sample(0f, false);
		}

		protected abstract void OnUpdate(float value, bool isFinished);

		protected static T Begin<T>(GameObject go, float duration) where T : Tweener
		{
			T comp = go.GetComponent<T>();
			if (comp == null) comp = go.AddComponent<T>();
			comp.duration = duration;
			comp.delay = 0f;
			comp.mFactor = 0f;
			comp.Play(true);
			return comp;
		}
	}

	// Moves a UI element's anchored position (a plain object's local position).
	public class TweenPosition : Tweener
	{
		public Vector3 from;
		public Vector3 to;

		public Vector3 value
		{
			get { RectTransform rt = transform as RectTransform; return rt != null ? rt.anchoredPosition3D : transform.localPosition; }
			set { RectTransform rt = transform as RectTransform; if (rt != null) rt.anchoredPosition3D = value; else transform.localPosition = value; }
		}

		protected override void OnUpdate(float v, bool isFinished)
		{
			value = Vector3.LerpUnclamped(from, to, v);
		}

		public static TweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration)
		{
			TweenPosition comp = Begin<TweenPosition>(go, duration);
			comp.from = from;
			comp.to = to;
			comp.Sample(0f, false);
			return comp;
		}
	}

	public class TweenScale : Tweener
	{
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		protected override void OnUpdate(float v, bool isFinished)
		{
			transform.localScale = Vector3.LerpUnclamped(from, to, v);
		}

		public static TweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration)
		{
			TweenScale comp = Begin<TweenScale>(go, duration);
			comp.from = from;
			comp.to = to;
			comp.Sample(0f, false);
			return comp;
		}
	}

	// Resizes a UI element (its size delta).
	public class TweenRect : Tweener
	{
		public Vector2 from;
		public Vector2 to;

		protected override void OnUpdate(float v, bool isFinished)
		{
			RectTransform rt = transform as RectTransform;
			if (rt != null) rt.sizeDelta = Vector2.LerpUnclamped(from, to, v);
		}
	}
}
