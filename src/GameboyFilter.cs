using UnityEngine;

/// <summary>
/// Applies the four-shade palette levels to the camera image. The material is built on first render
/// from m_gameboyShader.
/// </summary>
[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class GameBoyFilter : MonoBehaviour
{

	[Range (0, 1.0f)]	public float	Black;
	[Range (0, 1.0f)]	public float	MidDarkGreen;
	[Range (0, 1.0f)]	public float	MidLightGreen;
	[Range (0, 1.0f)]	public float	Green;
	[HideInInspector]	public Shader	m_gameboyShader;
	[System.NonSerialized]
	Material m_gameboyMaterial;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(m_gameboyMaterial == null)
		{
			m_gameboyMaterial 			= new Material(m_gameboyShader);
			// HideAndDontSave keeps the runtime material out of the hierarchy and out of saved
			// scenes.
			m_gameboyMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		m_gameboyMaterial.SetFloat("_0Filter", Black);
		m_gameboyMaterial.SetFloat("_1Filter", MidDarkGreen);
		m_gameboyMaterial.SetFloat("_2Filter", MidLightGreen);
		m_gameboyMaterial.SetFloat("_3Filter", Green);

		// The temporary target matches the source size and format and is released every frame. The
		// palette is applied once, on the way into it.
		RenderTexture temp = RenderTexture.GetTemporary (source.width, source.height, 0, source.format);
		Graphics.Blit (source, temp, m_gameboyMaterial);
		Graphics.Blit (temp, destination);
		RenderTexture.ReleaseTemporary (temp);
	}
}
