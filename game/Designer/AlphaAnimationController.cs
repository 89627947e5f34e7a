/*
 * Fades the first Renderer found on this object or its children by writing the inherited curve
 * Value, clamped to 0..1, into the alpha of its _TintColor each frame while keeping the RGB.
 */
using UnityEngine;

namespace Designer
{
    /**
     * @brief アルファアニメーション
     */
    public class AlphaAnimationController : AnimationCurveController
    {
        Material ThisMaterial;
        int      _TintColor;
        float    CutoffValue;

        protected override void Start()
        {
            base.Start();

            // Renderer.material gives this renderer its own material copy, so others sharing the
            // material are not faded; a Renderer must exist here or in a child.
            ThisMaterial = GetComponentInChildren<Renderer>().material;
            if (ThisMaterial)
            {
                _TintColor = Shader.PropertyToID("_TintColor");
            }
        }

        protected override void Update()
        {
            // base.Update advances the curve time first, so Value reflects this frame; a curve
            // value of 1.3 becomes alpha 1.
            base.Update();

            if (ThisMaterial == null)
            {
                return;
            }

            Color color = ThisMaterial.GetColor(_TintColor);
            color.a = Mathf.Clamp(Value, 0f, 1f);
            ThisMaterial.SetColor(_TintColor, color);
        }
    }
}
