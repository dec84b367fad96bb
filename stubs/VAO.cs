// Stand-in for the VAO ambient-occlusion package's base effect: the occlusion renderer itself is not rebuilt; the image passes through unchanged. Plain code, not the vendor's.
using UnityEngine;

namespace Ixronor.VAO
{
    public class VAOEffectCommandBuffer : MonoBehaviour
    {
        protected void PerformOnRenderImage(RenderTexture source, RenderTexture destination) => Graphics.Blit(source, destination);
    }
}
