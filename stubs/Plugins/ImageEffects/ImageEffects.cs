// Stand-in for Unity Standard Assets' image effects (ColorCorrectionCurves, ContrastEnhance, VignetteAndChromaticAberration): camera components holding their settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1f;
    }

    public class ContrastEnhance : MonoBehaviour
    {
        public float intensity = 0.5f;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }
}
