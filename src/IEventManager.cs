/*
 * Event identifiers plus a dispatcher contract that raises an event with zero to three typed
 * arguments.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// Members take implicit values in declaration order, so inserting a name shifts the number of
/// every later event. Anything that stores the numeric value would then read a different event.
/// </summary>
public enum EVENT
{
    // Player
    CREATE_PLAYER,
    CHANGE_PLAYER_HEALTH,
    RESPAWN_PLAYER,
    PLAYER_DEATH,
    MOVE_PLAYER,
    ATTRACT_MONSTERS,

    // Interactables
    SET_UI_NOTE_RENDER_OBJECT,
    HIGHLIGHT_OBJECT,
    SEND_KEYS_TO_UI,

    // UI
    TOGGLE_PAUSEMENU,
    INTERACT_UI,
    CLOSE_UI,
    OPEN_UI,
    SET_UI_MENU,
    SCENE_TRANSITION,

    // Doors
    BANG_DOOR,

    // Save System
    SAVE_PROGRESS,

    //Inventory
    REMOVE_FROM_INVENTORY,
    ADD_TO_INVENTORY,

    // Game State
    CHANGE_GAMESTATE,

    UPDATE_DOOR_LIST,

    MONSTER_ACTION,
    LOAD_MONSTER_DATA,

    CHANGE_HOUSE_LAYOUT,
    TOGGLE_EVENT_OBJECTS,
    UPDATE_MONSTER_WAYPOINTS,

    UPDATE_DOORS_ID,

    CHECK_FOR_MONSTER_DEATH_ROOM,
    TOGGLE_OFFMESHLINK_ACTIVE,
    // Lights
    TOGGLE_LIGHTS,

    RESET_VALUES
};

public interface IEventManager
{
    void TriggerEvent(EVENT eventType);
    /// <summary>
    /// The shown callers give T explicitly, as in TriggerEvent&lt;GAME_STATE&gt; for
    /// CHANGE_GAMESTATE and TriggerEvent&lt;LIGHTSWITCHOPTIONS&gt; for TOGGLE_LIGHTS.
    /// </summary>
    void TriggerEvent<T>(EVENT eventType, T parameter);
    void TriggerEvent<T1, T2>(EVENT eventType, T1 parameter1, T2 parameter2);
    void TriggerEvent<T1, T2, T3>(EVENT eventType, T1 parameter1, T2 parameter2, T3 parameter3);
}
