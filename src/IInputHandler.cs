/*
 * Read-only view of the current move and look axes and the action flags.
 */
using UnityEngine;
public interface IInputHandler
{
    Axis Axises { get; }
    InputData InputData { get; }
}
