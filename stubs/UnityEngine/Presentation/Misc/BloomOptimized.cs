// Stand-in for the Unity engine (its Standard Assets image effects): the bloom effect keeps its
// draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold = 0.3f;
        public float intensity = 0.75f;
        public float blurSize = 1f;
        public Shader fastBloomShader;
    }
}
