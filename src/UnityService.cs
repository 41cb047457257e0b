/*
 * Exposes Unity's static Time, Input and Physics calls through the IUnityService interface, each
 * member forwarding directly to the matching engine call with no logic of its own.
 */
using UnityEngine;


public class UnityService : IUnityService
{
    public float GetDeltaTime()
    {
        return Time.deltaTime;
    }

    public float GetFixedDeltaTime()
    {
        return Time.fixedDeltaTime;
    }

    /// <summary>
    /// Reads and writes the global Time.timeScale, so setting it affects the whole game, including
    /// the value of deltaTime.
    /// </summary>
    public float TimeScale
    {
        get => Time.timeScale;
        set => Time.timeScale = value;
    }

    public float GetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }

    public float GetAxisRaw(string axisName)
    {
        return Input.GetAxisRaw(axisName);
    }

    public bool RayCast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        return Physics.Raycast(ray, out hitInfo, maxDistance);
    }

    public bool RayCast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        return Physics.Raycast(ray, out hitInfo, maxDistance, layerMask);
    }

    public bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        return Physics.CapsuleCast(point1, point2, radius, direction, out hitInfo, maxDistance);
    }

    /// <summary>
    /// No distance or layer mask is passed, so the ray uses Unity's defaults: unlimited length and
    /// the default raycast layers.
    /// </summary>
    public bool PlayerLineOfSightRaycast(Ray ray, out RaycastHit hitInfo)
    {
        return Physics.Raycast(ray, out hitInfo);
    }

    public bool SphereCast(Vector3 origin, float radius, Vector3 direction,
        out RaycastHit hitInfo, float maxDistance)
    {
        return Physics.SphereCast(origin, radius, direction, out hitInfo, maxDistance);
    }
}
