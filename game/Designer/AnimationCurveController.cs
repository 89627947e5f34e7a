/*
 * Base class for curve-driven effects: ElapsedTime restarts at 0 in Start and grows by the frame
 * time in Update. Value samples FadeCurve at that time and gives 0 when there is no curve, so
 * subclasses must call base.Start and base.Update.
 */
using UnityEngine;

/**
 * @brief アニメーションカーブ制御
 */
namespace Designer
{
    public class AnimationCurveController : MonoBehaviour
    {
        [Header("アニメーションカーブ")]
        [SerializeField]
        AnimationCurve FadeCurve;

        protected virtual void Start()
        {
            ElapsedTime = 0f;
        }

        protected virtual void Update()
        {
            if(FadeCurve == null)
            {
                return;
            }

            ElapsedTime += Time.deltaTime;
        }

        public virtual float Value
        {
            get{ return FadeCurve != null ? FadeCurve.Evaluate(ElapsedTime) : 0f; }
        }

        private float ElapsedTime;
    }
}
