/*
 * Provides a bleach-bypass image effect plus two small helpers: an attribute that carries a
 * minimum value, and a math and color-space utility class. The effect copies the frame unchanged
 * when its strength is zero or less. Otherwise it passes the strength to its material and renders
 * through it.
 */
using UnityEngine;
using UnityEngine.UI;
using Colorful;

namespace Colorful
{
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float Min;

        public MinAttribute(float min)
        {
            Min = min;
        }
    }

    public static class CLib
    {
        public const float PI_2 = 1.57079632679489661923f;
        public const float PI2 = 6.28318530718f;

        /// <summary>
        /// Takes the fractional part measured from the floor, so negative inputs wrap upward:
        /// Frac(-1.25) = -1.25 - (-2) = 0.75, not 0.25.
        /// </summary>
        public static float Frac(float f)
        {
            return f - Mathf.Floor(f);
        }

        public static bool IsLinearColorSpace()
        {
            return QualitySettings.activeColorSpace == ColorSpace.Linear;
        }
    }

    /// <summary>
    /// Bleach ByPass
    /// </summary>
    [HelpURL("http://colorful-docs.example/colorful/doc/color-correction/bleach-bypass.html")]
    [ExecuteInEditMode]
    [AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
    public class BleachBypass : BaseEffect
    {
        [Range(0f, 1f), Tooltip("Blending factor.")]
        public float Amount = 1.0f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // A zero or negative factor does a plain copy with no material pass.
            if (Amount <= 0f)
            {
                Graphics.Blit(source, destination);
                return;
            }

            Material.SetFloat("_Amount", Amount);
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Bleach Bypass";
        }
    }
}
