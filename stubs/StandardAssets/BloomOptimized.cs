// Stand-in for the engine's standard assets image effect BloomOptimized
// (UnityStandardAssets.ImageEffects): a camera component that keeps its shader and settings; no
// rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold = 0.3f;
        public float intensity = 0.75f;
        public Shader fastBloomShader;
    }
}
