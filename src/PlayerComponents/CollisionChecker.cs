/*
 * Wraps the physics casts the player's movement uses: a downward ray for ground checks, a capsule
 * cast along a move for obstacles, and a sphere cast for something overhead. The ground and
 * capsule casts store their hits in fields. CorrectVelocity and VelocityAlongAWall read
 * m_collisionHitInfo right after each IsColliding call, so that call must come first.
 * CorrectVelocity lifts the player over low contacts and turns blocked movement into a slide along
 * the wall.
 */
using UnityEngine;

namespace PlayerComponents
{
    public class CollisionChecker : ICollisionChecker
    {
        private IUnityService m_unityService;
        private RaycastHit m_groundHitInfo;
        public RaycastHit GroundHitInfo {get{return m_groundHitInfo;}}

        private RaycastHit m_collisionHitInfo;
        public RaycastHit CollisionHitInfo {get{return m_collisionHitInfo;}}

        private CapsuleCollider m_capsuleCollider;

        private bool m_debuging;
        private GameObject m_debugSphere;
        private GameObject m_debugCapsule;
        private bool m_debugingCollider;
        public CollisionChecker(CapsuleCollider capsuleCollider, IUnityService unityService)
        {
            m_capsuleCollider = capsuleCollider;
            m_unityService = unityService;
        }

        public bool IsGrounded(Vector3 position, Vector3 offset, float length, bool debug = false, string message = null)
        {
            Ray ray = new Ray(position + offset, Vector3.down);

            // The ray starts at position plus offset and reaches the given length down; its hit is
            // kept for GroundHitInfo.
            if(m_unityService.RayCast(ray, out m_groundHitInfo, length))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsColliding(Vector3 position, float height, float radius, Vector3 direction, float maxDistance, bool debug = false, string message = null)
        {
            // The capsule's sphere centres sit 0.2 inside each end of the collider, so height 2
            // and radius 0.5 give centres 0.7 and 1.3 above position, keeping the floor under the
            // feet out of the cast.
            if(m_unityService.CapsuleCast(
                position + Vector3.up * radius + Vector3.up * 0.2f, 
                position + (Vector3.up * height) - (Vector3.up * radius) - (Vector3.up * 0.2f),
                radius,
                direction, out m_collisionHitInfo,
                maxDistance))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public bool IsSomethingAbove(Vector3 origin, float radius, Vector3 direction, float distance, bool debug = false)
        {
            bool hit = false;
            if(m_unityService.SphereCast(origin, radius, direction, out RaycastHit hitInfo, distance))
            {
                hit = true;
            }

            if(debug && hit)
            {
                Debug.LogFormat(
                    "Above hitInfo: \n\tName: {0}\n\tContactPoint: {1}\n\tNormal: {2}",
                    hitInfo.collider.name, 
                    hitInfo.point,
                    hitInfo.normal);
            }

            return hit;
        }


        public Vector3 CorrectVelocity(Vector3 velocity, Vector3 position, float colliderHeight, float colliderRadius)
        {
            // The cast reaches exactly as far as this step moves; with no hit the velocity is
            // returned unchanged.
            if(!IsColliding(position, colliderHeight ,colliderRadius, velocity.normalized, velocity.magnitude))
            {
                return velocity;
            }

            float distance = m_collisionHitInfo.distance;

            float contactPointPosition = m_collisionHitInfo.point.y - position.y;
            // A contact less than 0.3 above the feet counts as a step: its height, e.g. 0.2,
            // becomes the vertical velocity so the player rises onto it.
            if(contactPointPosition < 0.3f)
            {
                velocity.y = contactPointPosition;
            }
            else if(distance <= colliderRadius + 0.05f)
            {
                velocity = VelocityAlongAWall(position, colliderRadius, colliderHeight, velocity);
            }

            return velocity;
        }

        private Vector3 VelocityAlongAWall(Vector3 position, float colliderRadius, float colliderHeight, Vector3 velocity)
        {
            float degree = Vector3.SignedAngle(-m_collisionHitInfo.normal, velocity.normalized, Vector3.up);

            // Rotating the wall normal by 90 degrees about the vertical axis gives (n.z, 0, -n.x),
            // a horizontal direction along the wall; a normal of (-1, 0, 0) yields (0, 0, 1), and
            // vertical movement is dropped.
            float degreeInRadians = 90 * Mathf.Deg2Rad;
            float cosine = Mathf.Cos(degreeInRadians);
            float sine = Mathf.Sin(degreeInRadians);

            Vector3 modifiedDirectionVector = new Vector3(
                m_collisionHitInfo.normal.x * cosine + m_collisionHitInfo.normal.z * sine,
                0,
                m_collisionHitInfo.normal.x * (-sine) + m_collisionHitInfo.normal.z * cosine
            ); 

            // Speed along the wall is scaled by one minus how directly the move points into it:
            // head-on gives 0, a 45-degree approach about 0.29.
            float speedFactor = Vector3.Dot(-m_collisionHitInfo.normal, velocity.normalized);
            speedFactor = 1 - speedFactor;

            // Moves within 5 degrees of head-on stop; otherwise the sign of the angle picks which
            // way along the wall to slide.
            if(degree < 5 && degree > -5)
            {
                velocity = Vector3.zero;
            }
            else if(degree < 0)
            {
                velocity = modifiedDirectionVector * speedFactor * velocity.magnitude;
            }
            else if(degree > 0)
            {
                velocity = -modifiedDirectionVector * speedFactor * velocity.magnitude;
            }

            // The slide is cast again and, if it still meets a surface within the radius plus
            // 0.05, redirected again against that new hit.
            if(!IsColliding(position, colliderHeight, colliderRadius, velocity.normalized, velocity.magnitude))
            {
                return velocity;
            }

            if(m_collisionHitInfo.distance <= colliderRadius + 0.05f)
            {
                return VelocityAlongAWall(position, colliderRadius, colliderHeight, velocity);
            }

            return velocity;
        }
    }
}
