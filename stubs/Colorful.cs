// Stand-in for Colorful FX's BaseEffect, plus the sprite camera's Blur and Bloom image effects (plain components holding their settings).
using UnityEngine;

namespace Colorful
{
    public abstract class BaseEffect : MonoBehaviour
    {
        Material m_Material;

        protected Material Material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find(GetShaderName()));
                }
                return m_Material;
            }
        }

        protected abstract string GetShaderName();

        protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }
    }
}

public class Blur : MonoBehaviour
{
    public float blurSize;
}

public class Bloom : MonoBehaviour
{
    public float intensity;
}
