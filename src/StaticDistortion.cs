/*
 * Applies a static-style distortion. It feeds scan line jitter, vertical jump, horizontal shake
 * and colour drift values to one shader pass, which runs twice through a temporary texture.
 */
using UnityEngine;

[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class StaticDistortion : MonoBehaviour
{
	public Shader StaticDistortionShader;

	[Range(0.0001f, 1)] public float Radius = 5;
	[Range(0, 1)] public float Displacement = 0.01f;
	[Range(0, 4)] public float Threshold = 1.0f;
	public float VerticalJumpAmount = 1;
	public float VerticalJumpTime = 1;
	public float HorizontalShake = 10;
	public float ColorDriftAmount = 1;
	public float ColorDriftTime= 1;

	[System.NonSerialized]
	Material staticDistortion;

	readonly RenderTexture[] textures = new RenderTexture[2];
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(staticDistortion == null)
		{
			// On first use the shader is looked up by name, replacing any shader assigned to
			// StaticDistortionShader.
			StaticDistortionShader = 	Shader.Find("Hidden/StaticDistortion");
			staticDistortion 		= 	new Material(StaticDistortionShader);
			staticDistortion.hideFlags 	= HideFlags.HideAndDontSave;
		}

		staticDistortion.SetFloat ("_Distance", Radius);
		staticDistortion.SetVector ("_ScanLineJitter", new Vector2(Displacement, Threshold));
		// The second component grows with Time.time scaled by the rate, so the jump and drift
		// phases advance over time.
		staticDistortion.SetVector ("_VerticalJump", new Vector2(VerticalJumpAmount, Time.time * VerticalJumpTime));
		staticDistortion.SetFloat ("_HorizontalShake", HorizontalShake);
		staticDistortion.SetVector ("_ColorDrift", new Vector2 (ColorDriftAmount, Time.time * ColorDriftTime));
		// Get temp RT for double buffering
		RenderTexture temp = textures[0] = RenderTexture.GetTemporary(source.width, source.height);
		// Set Source Vals
		Graphics.Blit(source, temp, staticDistortion, 0);
		// Blit results
		staticDistortion.SetTexture("_SourceTex", source);
		// _SourceTex is set only between the passes. The first pass sees the value left from the
		// previous frame, while this pass sees the current source.
		Graphics.Blit(temp, destination, staticDistortion, 0);
		// Release textures from memory
		RenderTexture.ReleaseTemporary(temp);

	}
}
