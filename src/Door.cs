/*
 * Drives a hinged door by hand. Start takes the first child as the hinge, and Interact turns a
 * push vector into a Y-axis angular velocity that FixedUpdate applies, clamps to ±90° and damps.
 * Player contact reported by the door's PhysicsObject freezes the swing. Update derives IsClosed
 * (within 20° of shut) and IsCompletelyClosed (within 1°) from the hinge angle, and FixedUpdate
 * uses IsClosed to pull a nearly shut door back to zero after a second. Locking, key unlocking and
 * audio cues sit on top of this, and reaching full closure raises a room-check event.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour, IDoor, IInteractable
{
    public int ObjectID;
    public bool IsLocked;
    public bool IsLockedWithKey;
    public bool IsClosed = true;
    public bool IsCompletelyClosed = true;

    bool isHittingPlayer = false;
    /// <summary>
    /// Half-width in degrees of the band around 0° that Update still counts as closed.
    /// </summary>
    float peekingAngle = 20;
    /// <summary>
    /// Seconds spent nearly shut but not at zero; it is cleared only when the hinge reaches exactly
    /// identity.
    /// </summary>
    float closingTimer;

    /// <summary>
    /// Rotation in Euler degrees applied per fixed step, only ever around Y; contacts, locking and
    /// closing set it to zero.
    /// </summary>
    Vector3 angularVelocity;

    Transform hingeTransform;

    Animator animator;

    #region DOOR METHODS

    protected void Start()
    {
        hingeTransform = transform.GetChild(0);
        hingeTransform.localRotation = Quaternion.identity;

        var door = hingeTransform.Find("Door");

        animator = GetComponent<Animator>();

        // Hitting the player or anything tagged Collideable stops the swing at once, so the door
        // does not keep turning into them.
        door.gameObject.GetComponent<PhysicsObject>().HitEvent += (tag) =>
        {
            if (tag == "Player" || tag == "Collideable")
            {
                angularVelocity = Vector3.zero;
            }
        };

        // While the player is touching the door, swinging is frozen; contact with anything else,
        // or a physics step without the player's contact, releases it.
        door.gameObject.GetComponent<PhysicsObject>().CollisionStayEvent += (tag) =>
        {
            if (tag == "Player")
            {
                isHittingPlayer = true;
                angularVelocity = Vector3.zero;
            }
            else
            {
                isHittingPlayer = false;
            }
        };
    }

    private void FixedUpdate()
    {
        if (IsLocked || isHittingPlayer)
        {
            // Each step's contact sets the flag again, so it lapses once the player has left.
            isHittingPlayer = false;
            return;
        }

        // Applies one step of swing, then clamps it so the door never turns past 90° either way.
        hingeTransform.localRotation = ClampYRotation(hingeTransform.localRotation * Quaternion.Euler(angularVelocity), -90, 90);

        if (IsClosed && hingeTransform.localRotation != Quaternion.identity)
        {
            closingTimer += Time.fixedDeltaTime;

            // The door auto-closes at 30 degrees per second, only after closingTimer reaches one
            // second.
            if (closingTimer >= 1f)
            {
                hingeTransform.localRotation = Quaternion.RotateTowards(hingeTransform.localRotation, Quaternion.identity, 30 * Time.fixedDeltaTime);
            }
        }
        else if (closingTimer != 0 && hingeTransform.localRotation == Quaternion.identity)
        {
            // Runs once as the door lands exactly shut after auto-closing: the nonzero timer marks
            // that case, so the closing sound plays once and the timer resets.
            closingTimer = 0;
            Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Environment/DOOR_CLOSING_3", transform.position);
            hingeTransform.localRotation = Quaternion.identity;
            angularVelocity = Vector3.zero;
        }

        if (angularVelocity != Vector3.zero)
        {
            // Decays the swing by 5% per fixed step; after 20 steps about 36% remains (0.95^20 ≈
            // 0.36).
            angularVelocity *= 0.95f;
        }
    }

    private void Update()
    {
        if (!IsClosed)
        {
            // Euler Y reads 0 to 360, so a door at -15° shows as 345°; both ends of the range are
            // checked.
            if (hingeTransform.localRotation.eulerAngles.y <= peekingAngle || hingeTransform.localRotation.eulerAngles.y >= 360 - peekingAngle)
            {
                IsClosed = true;
            }
        }

        if (IsClosed)
        {
            if (hingeTransform.localRotation.eulerAngles.y > peekingAngle)
            {
                if (hingeTransform.localRotation.eulerAngles.y < 360 - peekingAngle)
                {
                    IsClosed = false;
                }
            }
        }

        // The 1° band raises the room check once per closing, because the flag must first be
        // cleared by opening past 1° again.
        if (!IsCompletelyClosed && (hingeTransform.localRotation.eulerAngles.y <= 1 || hingeTransform.localRotation.eulerAngles.y >= 359))
        {
            IsCompletelyClosed = true;

            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CHECK_FOR_MONSTER_DEATH_ROOM);
        }
        else
        {
            if (IsCompletelyClosed)
            {
                if (hingeTransform.localRotation.eulerAngles.y > 1)
                {
                    if (hingeTransform.localRotation.eulerAngles.y < 359)
                    {
                        IsCompletelyClosed = false;
                    }
                }
            }
        }
    }

    public void TryToOpen()
    {
        if (IsLocked)
        {
            animator.SetTrigger("TryingToOpen");
            Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Environment/DOOR_LOCKED", transform.position);

            return;
        }

        // Only a door sitting at exactly 0° plays the opening sound; this method never moves the
        // hinge itself.
        if (IsClosed)
        {
            if (hingeTransform.localRotation.eulerAngles.y == 0)
            {
                Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Environment/DOOR_OPENING", transform.position);
            }
        }
    }

    public void Interact(params object[] objects)
    {
        // Callers must pass the push as a Vector3 in objects[0]; the unboxing cast throws
        // otherwise.
        Vector3 forceVector = (Vector3)objects[0];

        if (IsLocked)
        {
            return;
        }

        if (isHittingPlayer)
        {
            return;
        }

        // Replaces the swing rather than adding to it, and rotates the hinge at once so the push
        // shows this frame.
        angularVelocity = AddAngularVelocity(forceVector, Time.deltaTime);
        Quaternion newRotation = hingeTransform.localRotation * Quaternion.Euler(angularVelocity);

        if (isHittingPlayer)
        {
            return;
        }

        hingeTransform.localRotation = ClampYRotation(newRotation, -90, 90);
    }

    private Vector3 AddAngularVelocity(Vector3 force, float deltaTime)
    {
        Vector3 torque = Vector3.zero;

        // Only the part of the push along the door's facing turns it: a push of magnitude 10
        // straight along forward gives 0.6° per step, the same push reversed gives -0.6°, and a
        // sideways push gives none.
        float dot = Vector3.Dot(hingeTransform.forward, force.normalized);
        torque = (Vector3.up) * force.magnitude * dot * 0.06f;

        return torque;
    }

    private Quaternion ClampYRotation(Quaternion rotation, float min, float max)
    {
        Vector3 euler = rotation.eulerAngles;

        // Example: Y = 100 is clamped to 90, and Y = 250 (that is -110°) becomes 270, which is
        // -90°. The X and Z angles pass through unchanged.
        if (euler.y > max && euler.y < 180)
        {
            euler.y = max;
        }
        else if (euler.y < 360 + min && euler.y > 180)
        {
            euler.y = 360 + min;
        }

        return Quaternion.Euler(euler);
    }

    public bool UnlockDoorWithKey(List<int> keyIDs)
    {
        bool hasUnlocked = false;

        if (!IsLocked)
        {
            return hasUnlocked;
        }

        // Any listed key whose ID equals this door's ObjectID unlocks the door and is removed from
        // the inventory through the event. The method returns false if the door was already
        // unlocked or no key matched.
        for (int i = 0; i < keyIDs.Count; i++)
        {
            if (this.ObjectID == keyIDs[i])
            {
                this.IsLocked = false;
                IsLockedWithKey = false;

                Managers.Instance.m_EventManager.TriggerEvent(EVENT.REMOVE_FROM_INVENTORY, keyIDs[i]);

                Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Environment/DOOR_UNLOCKED", this.transform.GetChild(0).GetChild(1).position);

                hasUnlocked = true;
            }
        }

        return hasUnlocked;
    }

    public void ToggleLockState()
    {
        // Fetched again because this can run before Start has set the hinge.
        hingeTransform = transform.GetChild(0);

        if (IsLocked)
        {
            IsLocked = false;

            // 335° is 25° ajar, outside the 20° peeking band, so Update marks the door open and
            // auto-closing stays off.
            hingeTransform.localRotation = Quaternion.Euler(0f, 335f, 0f);
        }
        else
        {
            angularVelocity = Vector3.zero;
            // Locking zeroes the swing and snaps the door shut, since FixedUpdate stops moving a
            // locked door.
            hingeTransform.localRotation = Quaternion.identity;

            IsLocked = true;
        }
    }

    public void ResetDoorPosition()
    {
        // Snaps the hinge straight to shut and plays the closing sound, wherever the door was.
        hingeTransform.localRotation = Quaternion.identity;
        Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Environment/DOOR_CLOSING_3", transform.position);
    }

    #endregion // DOOR METHODS
}
