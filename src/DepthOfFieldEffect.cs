using UnityEngine;

/// <summary>
/// Blurs the camera image away from the focus distance, which CameraController eases toward what
/// the player looks at. The material is built on first render from m_depthOfFieldShader.
/// </summary>
[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class DepthOfFieldEffect : MonoBehaviour
{
    /// <summary>
    /// Distance from the camera, in world units, that stays sharp.
    /// </summary>
    public float FocusDistance = 10f;
    [HideInInspector] public Shader m_depthOfFieldShader;
    [System.NonSerialized]
    Material m_depthOfFieldMaterial;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_depthOfFieldMaterial == null)
        {
            m_depthOfFieldMaterial = new Material(m_depthOfFieldShader);
            m_depthOfFieldMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        m_depthOfFieldMaterial.SetFloat("_FocusDistance", FocusDistance);

        Graphics.Blit(source, destination, m_depthOfFieldMaterial);
    }
}
