using System;
using UnityEngine;

/// <summary>
/// Reports this object's collisions by the other object's tag; Door listens on its leaf "Door".
/// </summary>
public class PhysicsObject : MonoBehaviour
{
    /// <summary>
    /// Raised when a collision starts, with the other object's tag.
    /// </summary>
    public event Action<string> HitEvent;
    /// <summary>
    /// Raised every physics step while a collision lasts, with the other object's tag.
    /// </summary>
    public event Action<string> CollisionStayEvent;

    private void OnCollisionEnter(Collision collision)
    {
        HitEvent?.Invoke(collision.gameObject.tag);
    }

    private void OnCollisionStay(Collision collision)
    {
        CollisionStayEvent?.Invoke(collision.gameObject.tag);
    }
}
