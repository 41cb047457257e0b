/*
 * Shared enums and small structs used across the game for game state, input, audio, rooms,
 * monsters and damage. They hold data only and have no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public struct Icon
{
    public string name;
    public Texture2D texture;
}

public enum WINDOW_SIZE
{
    MEDIUM = 0,
    LARGE = 1,
}

/// <summary>
/// The values are distinct powers of two, so states can be combined with bitwise OR and tested with
/// a mask. For example, PAUSE_MENU | MAIN_GAME is 2 + 4 = 6.
/// </summary>
[Flags]
public enum GAME_STATE
{
    NONE = 0,
    MAIN_MENU = 1,
    PAUSE_MENU = 2,
    MAIN_GAME = 4,
    NOTE_VIEW = 8,
    GAME_OVER = 16,
    CUTSCENE = 32,
    NEW_GAME = 64,
    LOADING_SCREEN = 128
}

/// <summary>
/// The values are numbered explicitly, so reordering the names doesn't change their stored numbers.
/// The ten hallucination layouts take 3 through 12.
/// </summary>
[Serializable]
public enum ROOM_LAYOUT
{
    NINETIES = 0,
    INBETWEENS = 1,
    TWENTIES = 2,

    HALLUCINATION_0 = 3,
    HALLUCINATION_1 = 4,
    HALLUCINATION_2 = 5,
    HALLUCINATION_3 = 6,
    HALLUCINATION_4 = 7,
    HALLUCINATION_5 = 8,
    HALLUCINATION_6 = 9,
    HALLUCINATION_7 = 10,
    HALLUCINATION_8 = 11,
    HALLUCINATION_9 = 12,
}

/// <summary>
/// Passed to IAudioManager.StopAudio to choose how a stop is carried out.
/// </summary>
public enum STOP_AUDIO_ACTION
{
    STOP_ALL,
    REMOVE_FROM_LIST,
    DONT_REMOVE_FROM_LIST
}

public enum MONSTER_STATE
{
    IDLE,
    ROAM
}

public enum MONSTERS
{
    OUTSIDER,
    FOOTPRINTMONSTER,
    SOLDIER,
    OLDLADY
}

public enum Operation
{
    Load,
    Unload
}

public enum MONSTER_ACTION
{
    SPAWN,
    DISABLE,
    MOVE
}

public enum TRANSITION_TO
{
    NONE,
    ACT_0,
    CONTINUE,
    ACT_1,
    MAIN_MENU,
    LAST_CHECKPOINT,
    ENDING_SCENE,
    CREDITS_FROM_BUTTON_MENU,
    CREDITS_FROM_TRIGGER_BOX
}

public enum INTERACTABLE_OBJECT_TYPE
{
    NOTE,
    KEY,
    TRIGGER,
    FLASHLIGHT
}

public enum AudioParameter
{
    Volume,
    TimelinePosition,
    Custom
}

public enum FADE_COLOR
{
    WHITE,
    BLACK
}

public struct Axis
{
    public Vector2 Move;
    public Vector2 Look;
}

public enum INTERACTION
{
    MOUSE_ENTER,
    MOUSE_EXIT,
    MOUSE_DOWN,
    MOUSE_UP
}

public struct InputData
{
    public bool Crouch;
    public bool Sprint;
    public bool ToggleFlashlight;
    public bool StartInteracting;
    public bool Interacting;
    public bool StopInteracting;
}

/// <summary>
/// Each key is its own bit, made by shifting 1, so one KEY value can hold several keys at once. For
/// example, CROUCH | INTERACT is 1 + 4 = 5.
/// </summary>
[Flags]
public enum KEY
{
    NONE = 0,
    CROUCH = 1 << 0,
    SPRINT = 1 << 1,
    INTERACT = 1 << 2,
    FLASHLIGHT = 1 << 3,
    ESC = 1 << 4,
    MOVE = 1 << 5,
    LOOK = 1 << 6,
    ROTATE = 1 << 7
}

public enum LIGHTSWITCHOPTIONS
{
    ON,
    OFF
}

public enum StatType
{
    Health,
    Stamina
}

public struct MovementData
{
    public float WalkSpeed;
    public float SprintSpeed;
    public float CrouchSpeed;
}

public enum DAMAGE_TYPE
{
    DAMAGE_OVERTIME,
    DAMAGE_DIRECT
}
