/*
 * Routes the camera's OnRenderImage to the inherited PerformOnRenderImage; ImageEffectOpaque runs
 * it after opaque geometry, before transparent objects.
 */
using UnityEngine;

namespace Ixronor.VAO
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("Image Effects/Rendering/Volumetric Ambient Occlusion")]
	[HelpURL("https://manual.example/vao/")]
	public class VAOEffect : VAOEffectCommandBuffer
	{
		[ImageEffectOpaque]
		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			PerformOnRenderImage(source, destination);
		}
	}
}
