/*
 * Spins this object each frame about one local axis at twice rotateSpeed degrees per second,
 * scaled by frame time; choosing none leaves it still.
 */
using UnityEngine;


public class RotateBugTornado : MonoBehaviour
{
    public axisList rotateAxis;
    public float rotateSpeed;
    //Enum list for the rotation axis
    public enum axisList
    {
        none, x, y, z
    }

    void Update()
    {
        if (rotateAxis == axisList.x)
        {
            // For example, a rotateSpeed of 45 turns the object 90 degrees each second.
            transform.Rotate(2 * rotateSpeed * Time.deltaTime, 0, 0);
        }

        if (rotateAxis == axisList.y)
        {
            transform.Rotate(0, 2 * rotateSpeed * Time.deltaTime, 0);
        }

        if (rotateAxis == axisList.z)
        {
            transform.Rotate(0, 0, 2 * rotateSpeed * Time.deltaTime);
        }
    }
}
