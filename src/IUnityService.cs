using UnityEngine;

/// <summary>
/// A wrapper script which can be sending data to a different methods based on the environment that is running
/// </summary>
/// 
public interface IUnityService
{
    /// <returns> Per-frame time in seconds.(get-only)</returns>
    float GetDeltaTime();
    /// <returns> The interval in seconds at which physics updates are performed.</returns>
    float GetFixedDeltaTime();
    /// <returns> Returns the value of the axis.</returns>
    float GetAxis(string axisName);
    /// <returns> Returns the value of the axis.</returns>
    float GetAxisRaw(string axisName);
    /// <param name="ray">A Ray free form 2 points, point1 in an arrow and point2 is the start as per Unity.</param>
    /// <param name="hitInfo">If true is returned, hitInfo will contain more information about where the collider was hit.(Read Only)</param>
    /// <param name="maxDistance">The max distance the ray should check for collisions.</param>   
    /// <returns> Returns true when the ray intersects with any collider</returns>
    bool RayCast(Ray ray, out RaycastHit hitInfo, float maxDistance);
    /// <param name="ray">A Ray free form 2 points, point1 in an arrow and point2 is the start as per Unity.</param>
    /// <param name="hitInfo">If true is returned, hitInfo will contain more information about where the collider was hit.(Read Only)</param>
    /// <param name="maxDistance">The max distance the ray should check for collisions.</param>
    /// <param name="layerMask">Layer defined here to choose from</param>   
    /// <returns> Returns true when the ray intersects with any collider</returns>    
    bool RayCast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask);

    /// <summary>
    /// Overloads take an optional layer mask; hitInfo only holds data when the call returns true.
    /// </summary>
    bool PlayerLineOfSightRaycast(Ray ray, out RaycastHit hitInfo);

    bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance);

    bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance);

    /// <summary>
    /// Gets and sets the engine's global time scale, which also scales the delta time.
    /// </summary>
    float TimeScale { get; set; }
}
