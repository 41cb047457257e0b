using UnityEngine;

/// <summary>
/// Applies the brightness and contrast chosen in the settings to the camera image. The material is
/// built on first render from m_brightnessShader.
/// </summary>
[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class BrightnessFilter : MonoBehaviour
{
    /// <summary>
    /// 0 leaves the image unchanged; the settings give about -0.1 to 0.2.
    /// </summary>
    public float Brightness;
    /// <summary>
    /// 1 leaves the image unchanged.
    /// </summary>
    public float Contrast = 1f;
    [HideInInspector] public Shader m_brightnessShader;
    [System.NonSerialized]
    Material m_brightnessMaterial;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_brightnessMaterial == null)
        {
            m_brightnessMaterial = new Material(m_brightnessShader);
            m_brightnessMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        m_brightnessMaterial.SetFloat("_Brightness", Brightness);
        m_brightnessMaterial.SetFloat("_Contrast", Contrast);

        Graphics.Blit(source, destination, m_brightnessMaterial);
    }
}
