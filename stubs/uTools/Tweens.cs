// Stand-in for uTools, an outside tween library for the engine's UI (the first commit holds only
// its enums, game/uTools/Types.cs, which this does not need). A playing tween moves its
// value between 'from' and 'to' over 'duration' seconds of the engine's (virtual) time after
// 'delay', in Update, and switches itself off at the end. The base class animates nothing itself
// (a placeholder may hand one out).
using UnityEngine;

namespace uTools
{
	public class Tweener : MonoBehaviour
	{
		public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		public float delay;
		public float duration = 1f;

		float mFactor;
		float mDelayLeft;
		int mDirection = 1;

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
			if (mFactor > 0f && mFactor < 1f)
			{
				Sample(mFactor, false);
				return;
			}
			Sample(mFactor, true);
			enabled = false;
		}

		// Applies the value at the given point (0..1).
		public void Sample(float factor, bool isFinished)
		{
			mFactor = Mathf.Clamp01(factor);
			float val = (animationCurve != null && animationCurve.length > 0) ? animationCurve.Evaluate(mFactor) : mFactor;
			OnUpdate(val, isFinished);
		}

		// Runs toward 'to' (forward) or back toward 'from', from where it is now, after the delay.
		public void Play(bool forward)
		{
			mDirection = forward ? 1 : -1;
			mDelayLeft = delay;
			enabled = true;
		}

		public void PlayForward() { Play(true); }

		protected virtual void OnUpdate(float value, bool isFinished) { }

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

		protected override void OnUpdate(float v, bool isFinished)
		{
			Vector3 p = Vector3.LerpUnclamped(from, to, v);
			RectTransform rt = transform as RectTransform;
			if (rt != null) rt.anchoredPosition3D = p;
			else transform.localPosition = p;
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
