/*
 * Contract for the collision checks that player movement relies on: ground and obstacle hits,
 * space overhead, and adjusting a velocity against collisions. The most recent ground and
 * collision hits are exposed for reading.
 */
using UnityEngine;

namespace PlayerComponents
{
    public interface ICollisionChecker
    {
        RaycastHit GroundHitInfo { get; }
        RaycastHit CollisionHitInfo { get; }
        /// <summary>
        /// Movement calls this after computing its speed and passes the collider's height and
        /// radius. The returned velocity replaces the computed one.
        /// </summary>
        Vector3 CorrectVelocity(Vector3 velocity, Vector3 position, float colliderHeight, float colliderRadius);
        bool IsColliding(Vector3 position, float height, float radius, Vector3 direction, float maxDistance, bool debug = false, string message = null);
        bool IsGrounded(Vector3 position, Vector3 offset, float length, bool debug = false, string message = null);
        bool IsSomethingAbove(Vector3 origin, float radius, Vector3 direction, float distance, bool debug = false);
    }
}
