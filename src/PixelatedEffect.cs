/*
 * Pixelates the camera image. It scales the target Resolution by how the frame size compares with
 * the tallest screen resolution, then passes X and Y cell counts to the shader.
 */
using UnityEngine;

[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class PixelatedEffect : MonoBehaviour {

	public int Resolution = 64;
	[HideInInspector] public Shader m_PixelShader;
	float minRealResolution;
	float maxRealResolution;
	[System.NonSerialized]
	Material m_pixelMaterial;

	Vector2 maxResolution;

	void Awake()
	{
		
		Resolution[] allRes = Screen.resolutions;
		Resolution currentMax = new Resolution ();
		for (int i = 0; i < allRes.Length; ++i) 
		{
			// The comparison is strict, so among entries of equal height the first one listed is
			// kept, and its width is used too.
			if (currentMax.height < allRes [i].height)
				currentMax = allRes [i];
		}
		maxResolution.x = currentMax.width;
		maxResolution.y = currentMax.height;
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(m_pixelMaterial == null)
		{
			m_pixelMaterial 			= new Material(m_PixelShader);
			m_pixelMaterial.hideFlags 	= HideFlags.HideAndDontSave;
		}

		float currentMinRes = Mathf.Min (source.height, source.width);
		float currentMaxRes = Mathf.Max (source.height, source.width);

		float minScale = currentMinRes/maxResolution.y;
		float maxScale = currentMaxRes/maxResolution.x;


		float finalMin = Mathf.Min(minScale, maxScale);
		float finalMax = Mathf.Max (minScale, maxScale);

		// Both values reduce to Resolution times a scale. With Resolution 64 and a 960x540 frame
		// against a 1920x1080 maximum, both scales are 0.5, so each value is 32.
		minRealResolution = Resolution - (Resolution * (1f - finalMin));
		maxRealResolution = Resolution - (Resolution * (1f - finalMax));
		// X is min*(1+min/max). In the example above, 32+32*1 gives 64, while Y stays 32.
		m_pixelMaterial.SetFloat("_XResolution", minRealResolution + (minRealResolution * (minRealResolution/maxRealResolution)));
		m_pixelMaterial.SetFloat("_YResolution", minRealResolution);


        RenderTexture temp = RenderTexture.GetTemporary (source.width, source.height, 0, source.format);
		Graphics.Blit (source, temp, m_pixelMaterial);
		// The material is used on both blits, so the shader runs twice per frame.
		Graphics.Blit (temp, destination, m_pixelMaterial);
		RenderTexture.ReleaseTemporary (temp);
	}
}
