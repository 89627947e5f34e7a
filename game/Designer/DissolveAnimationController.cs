/*
 * Drives a dissolve by writing the inherited curve Value, clamped to 0..1, into the _CutOff float
 * of the first Renderer's own material copy each frame.
 */
using UnityEngine;

namespace Designer
{
    public class DissolveAnimationController : AnimationCurveController
    {
        Material DissolveMaterial;
        int      _Cutoff;
        float    CutoffValue;

        protected override void Start()
        {
            base.Start();

            DissolveMaterial = GetComponentInChildren<Renderer>().material;
            if (DissolveMaterial)
            {
                // Shader property names are case-sensitive, so the shader must declare "_CutOff"
                // exactly for the write below to have any effect.
                _Cutoff = Shader.PropertyToID("_CutOff");
            }
        }

        protected override void Update()
        {
            base.Update();

            if (DissolveMaterial == null)
            {
                return;
            }

            DissolveMaterial.SetFloat(_Cutoff, Mathf.Clamp(Value, 0f, 1f));
        }
    }
}
