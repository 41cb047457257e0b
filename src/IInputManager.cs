/*
 * Contract for checking one or more KEY values in several ways, reading the move and look axes,
 * and running a per-call Update.
 */
using UnityEngine;

public interface IInputManager
{
    bool KeyPressed(params KEY[] keys);
    bool KeyDown(params KEY[] keys);
    bool KeyReleased(params KEY[] keys);
    Vector2 GetLookAxis { get; }
    Vector2 GetMoveAxis { get; }
    bool GetKeyInputReceived { get; }
    void Update();
}
