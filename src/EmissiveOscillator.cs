/*
 * Pulses this object's material emission between white and black, one full cycle every two
 * seconds. Each frame it also pushes the same color to the global illumination system.
 */
using UnityEngine;

public class EmissiveOscillator : MonoBehaviour
{
    MeshRenderer emissiveRender;
    Material emissiveMaterial;

    void Start()
    {
        emissiveRender = GetComponent<MeshRenderer>();
        emissiveMaterial = emissiveRender.material;
    }

    // Update is called once per frame
    void Update()
    {
        Color oscillatedEmission = Color.Lerp(Color.white, Color.black, Mathf.Sin(Time.time * Mathf.PI) * 0.5f + 0.5f);
        emissiveMaterial.SetColor("_Emission", oscillatedEmission);
        DynamicGI.SetEmissive(emissiveRender, oscillatedEmission);
    }
}
