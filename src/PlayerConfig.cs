using System;
using UnityEngine;

/// <summary>
/// The player's settings as set on the player object, handed to its parts.
/// </summary>
[Serializable]
public class PlayerConfig
{
    /// <summary>
    /// How far, in units, the player reaches notes, keys and doors.
    /// </summary>
    public float InteractionDistance;

    /// <summary>
    /// How fast the focus effect follows the look distance.
    /// </summary>
    public float FocusSpeed;

    /// <summary>
    /// Stamina spent per second of sprinting.
    /// </summary>
    public float SprintStaminaCost;

    /// <summary>
    /// Part of the gap to the look point the flashlight turns each frame, from 0 to 1.
    /// </summary>
    public float FlashlightRotationSpeed;

    /// <summary>
    /// Crosshair shown over interactable objects and doors.
    /// </summary>
    public Sprite InteractionCrosshair;

    /// <summary>
    /// Crosshair shown over doors locked with a key.
    /// </summary>
    public Sprite LockedDoorCrosshair;
}
