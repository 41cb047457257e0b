/*
 * Builds the KEY flag set for one frame from named input axes read through an IUnityService. For
 * each axis a nonzero value sets its flag and zero clears it. InputManager passes in last frame's
 * flags and stores the result.
 */
using UnityEngine;

public class Keyboard : IControllerInput
{
    private IUnityService m_UnityService;

    public Keyboard(IUnityService unityService = null)
    {
        // When no service is given, a UnityService is created, so another service can be injected
        // in its place.
        m_UnityService = unityService == null ? new UnityService() : unityService;
    }
    /// <summary>
    /// Each block touches only its own bits, so any flag not handled here passes through unchanged
    /// from the incoming state.
    /// </summary>
    public KEY Update(KEY keyState)
    {
        // This updates the the key state flags based upon which key is pressed on the controller.
        if (m_UnityService.GetAxis("Crouch") != 0)
        {
            keyState |= KEY.CROUCH;
        }
        else
        {
            keyState &= ~(KEY.CROUCH);
        }
        if (m_UnityService.GetAxis("Sprint") != 0)
        {
            keyState |= KEY.SPRINT;
        }
        else
        {
            keyState &= ~(KEY.SPRINT);
        }
        // With GetAxis, smoothing set up for an axis can keep its value nonzero for a few frames
        // after release, which keeps the flag set that long.
        if (m_UnityService.GetAxis("Interact") != 0)
        {
            keyState |= KEY.INTERACT;
        }
        else
        {
            keyState &= ~(KEY.INTERACT);
        }
        if (m_UnityService.GetAxis("Flashlight") != 0)
        {
            keyState |= KEY.FLASHLIGHT;
        }
        else
        {
            keyState &= ~(KEY.FLASHLIGHT);
        }
        if (m_UnityService.GetAxisRaw("Cancel") != 0)
        {
            keyState |= KEY.ESC;
        }
        else
        {
            keyState &= ~(KEY.ESC);
        }
        if(m_UnityService.GetAxis("Horizontal") != 0 || m_UnityService.GetAxis("Vertical") != 0)
        {
            keyState |= KEY.MOVE;
        }
        else
        {
            keyState &= ~(KEY.MOVE);
        }
        //Setting for camera moving
        if(m_UnityService.GetAxis("Mouse X") != 0 || m_UnityService.GetAxis("Mouse Y") != 0)
        {
            keyState |= KEY.LOOK;
        }
        else
        {
            keyState &= ~(KEY.LOOK);
        }
        if(m_UnityService.GetAxisRaw("Rotate") != 0)
        {
            keyState |= KEY.ROTATE;
        }
        else
        {
            keyState &= ~(KEY.ROTATE);
        }
        return keyState;
    }

    /// <summary>
    /// All bits of key must be set, so for a combined mask such as MOVE | LOOK both are needed.
    /// IsKeyUp is its exact negation and is true if any bit is missing.
    /// </summary>
    public bool IsKeyDown(KEY keyState, KEY key)
    {
        if ((keyState & key) == key)
            return true;

        return false;
    }

    public bool IsKeyUp(KEY keyState, KEY key)
    {
        if ((keyState & key) != key)
            return true;

        return false;
    }
}
