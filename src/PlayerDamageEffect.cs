/*
 * Damage overlay whose strength follows DamageAmount. At 0, the texture multiplier and magnitude
 * are 0 and both tints are white. At 1, they take their set values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerDamageEffect : MonoBehaviour {

	[HideInInspector] public Shader PDShader;
	[System.NonSerialized]
	Material PDMaterial;
	public Texture DamageMask;
	public Texture DamageTexture;
	[Range(0, 1.5f)] public float DamageTextureMultiplier;
	public Texture DamageDistortion;
	public Color DamageTint = Color.white;
	public Color VeinTint = Color.white;
	[Range(0, 1f)] public float DamageAmount;
	[Range(0, 0.5f)] public float Magnitude;
	[Range(0,5.0f)] public float Frequency = 1;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(PDMaterial == null)
		{
			PDMaterial 			= new Material(PDShader);
			PDMaterial.hideFlags 	= HideFlags.HideAndDontSave;
		}


		PDMaterial.SetTexture ("_DisplaceTex", DamageDistortion);
		PDMaterial.SetTexture ("_MaskTex", DamageMask);
		PDMaterial.SetTexture ("_DamageTex", DamageTexture);
		// For example, a multiplier of 1.2 with DamageAmount 0.5 sends 0.6, and each tint lerp
		// sends the colour halfway from white.
		PDMaterial.SetFloat ("_DamageMultiplier", DamageTextureMultiplier * DamageAmount);
		PDMaterial.SetFloat ("_Magnitude", Magnitude * DamageAmount);
		Color newTint = Color.Lerp (Color.white, DamageTint, DamageAmount);
		PDMaterial.SetColor ("_Tint", newTint);
		newTint = Color.Lerp (Color.white, VeinTint, DamageAmount);
        PDMaterial.SetColor("_VeinTint", newTint);
        // Frequency is passed as-is, not scaled by DamageAmount.
        PDMaterial.SetFloat("_Speed", Frequency);

		Graphics.Blit (source, destination, PDMaterial);
	}
}
