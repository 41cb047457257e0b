/*
 * Turns the per-frame KEY flags from an IControllerInput into edge queries and into move and look
 * axes. Each Update copies the current flags into previousKeyState before asking the input source
 * for new ones, so KeyPressed, KeyDown and KeyReleased always compare two consecutive frames.
 * Update must run once per frame before anything reads the axes or the key queries.
 */
using UnityEngine;

/// <summary>
/// An input manager that subscribes to input events fired by other classes
/// </summary>

public class InputManager : IInputManager
{
    public Vector2 GetLookAxis => lookAxis;
    public Vector2 GetMoveAxis => moveAxis;
    public bool GetKeyInputReceived => keyInputReceived;

    // take inputs for the players look and move.
    private Vector2 moveAxis = Vector2.zero;
    private Vector2 lookAxis = Vector2.zero;

    bool keyInputReceived = false;

    IControllerInput input;
    private KEY currentKeyState;
    private KEY previousKeyState;

    /// <summary>
    /// The parameterless constructor reads the keyboard through Keyboard; the other one accepts any
    /// IControllerInput.
    /// </summary>
    public InputManager()
    {
        input = new Keyboard();
        currentKeyState = KEY.NONE;
    }

    public InputManager(IControllerInput input)
    {
        this.input = input;
        currentKeyState = KEY.NONE;
    }

    public void Update()
    {
        previousKeyState = currentKeyState;
        // The current flags are passed in and come back with this frame's bits set or cleared.
        currentKeyState = input.Update(currentKeyState);


        // Pressed means down now and up last frame, and Down means held in both, so together they
        // cover every frame MOVE is held. Normalizing makes a diagonal of (1, 1) about (0.707,
        // 0.707), so diagonal movement is not faster.
        if (KeyPressed(KEY.MOVE) || KeyDown(KEY.MOVE))
        {
            moveAxis = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")).normalized;
        }
        else if (KeyReleased(KEY.MOVE))
        {
            moveAxis = Vector2.zero;
        }

        if (KeyPressed(KEY.LOOK) || KeyDown(KEY.LOOK))
        {
            // The look axis keeps the raw mouse delta and is not normalized.
            lookAxis = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        }
        else if (KeyReleased(KEY.LOOK))
        {
            lookAxis = Vector2.zero;
        }

        // True on any frame movement or crouch is pressed, held or just released, and false
        // otherwise.
        if (KeyPressed(KEY.MOVE) || KeyDown(KEY.MOVE) || KeyReleased(KEY.MOVE) || KeyPressed(KEY.CROUCH) || KeyDown(KEY.CROUCH) || KeyReleased(KEY.CROUCH))
        {
            keyInputReceived = true;
        }
        else
            keyInputReceived = false;
    }

    /// <summary>
    /// Returns true if any listed key went down this frame; an empty list returns false.
    /// </summary>
    public bool KeyPressed(params KEY[] keys)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            if (input.IsKeyDown(currentKeyState, keys[i]) && input.IsKeyUp(previousKeyState, keys[i]))
            {
                return true;
            }
        }

        return false;
    }

    public bool KeyDown(params KEY[] keys)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            if (input.IsKeyDown(currentKeyState, keys[i]) && input.IsKeyDown(previousKeyState, keys[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when a key was down last frame and is up now, so it fires on one frame only.
    /// </summary>
    public bool KeyReleased(params KEY[] keys)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            if (input.IsKeyUp(currentKeyState, keys[i]) && input.IsKeyDown(previousKeyState, keys[i]))
            {
                return true;
            }
        }

        return false;
    }

    
}
