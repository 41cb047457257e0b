/*
 * Turns raw input from the input manager into movement axes and action flags for gameplay, and
 * picks the next game state from Escape and a few other keys. Update returns early for GAME_OVER,
 * MAIN_MENU and LOADING_SCREEN. Otherwise it runs the pause-menu, note-view and in-game handlers,
 * where only the one matching the current state does work and the other two return NONE.
 * ResetInput lets other code clear the axes on state changes.
 */
using UnityEngine;

public class InputHandler : IInputHandler, IGameManagerComponent
{
    private IInputManager m_inputManager;
    private IEventManager m_eventManager;

    /// <summary>
    /// Set from outside this class. While true, Escape in MAIN_GAME does not open the pause menu.
    /// </summary>
    public bool IsInFadingState;

    private Axis m_axises;

    private InputData m_inputData;

    public Axis Axises
    {
        get 
        { 
            return m_axises; 
        } 
        private set
        {
            m_axises = value;
        }
    }

    public InputData InputData
    {
        get 
        { 
            return m_inputData; 
        } 
        private set
        {
            m_inputData = value;
        }
    }

    public InputHandler(IInputManager inputManager, IEventManager eventManager)
    {
        m_inputManager = inputManager;
        m_eventManager = eventManager;
        Axises = new Axis();
        InputData = new InputData();
    }

    public GAME_STATE Update(GAME_STATE gameState)
    {
        if (gameState == GAME_STATE.GAME_OVER)
        {
            return GAME_STATE.GAME_OVER;
        }
        if (gameState == GAME_STATE.MAIN_MENU)
        {
            return HandleInputInMainMenu(gameState);
        }
        if (gameState == GAME_STATE.LOADING_SCREEN)
        {
            return GAME_STATE.LOADING_SCREEN;
        }
        // Combined with bitwise OR. For a state none of the three handles, such as CUTSCENE, all
        // three return NONE and so does Update.
        return HandleInputInPauseMenu(gameState) | HandleInputInNoteView(gameState) | HandleInputInGame(gameState);
    }

    private GAME_STATE HandleInputInMainMenu(GAME_STATE gameState)
    {
        if (gameState != GAME_STATE.MAIN_MENU)
        {
            return GAME_STATE.NONE;
        }
        // Escape steps the open menu back to its parent; the main-menu state itself never changes
        // here.
        if (m_inputManager.KeyPressed(KEY.ESC) && (Managers.Instance.m_UIManager.CurrentOpenMenu != null))
        {
            Managers.Instance.m_UIManager.CurrentOpenMenu.BackToParentMenu();
        }
        return GAME_STATE.MAIN_MENU;
    }
    private GAME_STATE HandleInputInPauseMenu(GAME_STATE gameState)
    {
        if (gameState != GAME_STATE.PAUSE_MENU)
        {
            return GAME_STATE.NONE;
        }

        if (m_inputManager.KeyPressed(KEY.ESC))
        {
            // Escape clears all axes and action flags before anything else, so no movement or held
            // action carries over.
            Axises = new Axis { Move = Vector2.zero, Look = Vector2.zero };
            InputData = new InputData { Crouch = false, Sprint = false, Interacting = false, ToggleFlashlight = false };

            // Only the top-level pause menu resumes play. In a submenu, Escape goes back one level
            // and the state stays PAUSE_MENU.
            if (Managers.Instance.m_UIManager.CurrentOpenMenu.GetType() == typeof(PauseMenuUI))
            {
                return GAME_STATE.MAIN_GAME;
            }

            if (Managers.Instance.m_UIManager.CurrentOpenMenu != null)
            {
                Managers.Instance.m_UIManager.CurrentOpenMenu.BackToParentMenu();
            }
        }

        return GAME_STATE.PAUSE_MENU;
    }

    private GAME_STATE HandleInputInNoteView(GAME_STATE gameState)
    {
        if (gameState != GAME_STATE.NOTE_VIEW)
        {
            return GAME_STATE.NONE;
        }

        if (m_inputManager.KeyPressed(KEY.ESC))
        {
            // Same clearing as in the pause menu before returning to play.
            Axises = new Axis { Move = Vector2.zero, Look = Vector2.zero };
            InputData = new InputData { Crouch = false, Sprint = false, Interacting = false, ToggleFlashlight = false };
            return GAME_STATE.MAIN_GAME;
        }
        if (m_inputManager.KeyPressed(KEY.ROTATE))
        {
          Managers.Instance.m_UIManager.OnRotateObjectInNoteView();
        }

        return GAME_STATE.NOTE_VIEW;
    }

    private GAME_STATE HandleInputInGame(GAME_STATE gameState)
    {   
        if (gameState != GAME_STATE.MAIN_GAME)
        {
            return GAME_STATE.NONE;
        }

        // Move, sprint and crouch are refreshed only when the input manager reports new key input;
        // otherwise the previous values stay.
        if (m_inputManager.GetKeyInputReceived)
        {
            m_axises.Move = m_inputManager.GetMoveAxis;
            m_inputData.Sprint = m_inputManager.KeyDown(KEY.SPRINT);
            m_inputData.Crouch = m_inputManager.KeyDown(KEY.CROUCH);
        }

        // StartInteracting mirrors KeyPressed and StopInteracting mirrors KeyReleased on each
        // call. Interacting is latched: KeyDown sets it, only KeyReleased clears it, and it keeps
        // its value when neither reports.
        if (m_inputManager.KeyPressed(KEY.INTERACT))
        {
            m_inputData.StartInteracting = true;
        }
        else
        {
            m_inputData.StartInteracting = false;
        }
        
        if (m_inputManager.KeyDown(KEY.INTERACT))
        {
            m_inputData.Interacting = true;
        }
        else if (m_inputManager.KeyReleased(KEY.INTERACT))
        {
            m_inputData.Interacting = false;
        }

        if (m_inputManager.KeyReleased(KEY.INTERACT))
        {
            m_inputData.StopInteracting = true;
        }
        else
        {
            m_inputData.StopInteracting = false;
        }


        // Look is sampled only while LOOK reports down, pressed or released; otherwise the last
        // look axis is kept.
        if (m_inputManager.KeyDown(KEY.LOOK) || m_inputManager.KeyPressed(KEY.LOOK) || m_inputManager.KeyReleased(KEY.LOOK))
        {
            m_axises.Look = m_inputManager.GetLookAxis;
        }

        if (m_inputManager.KeyPressed(KEY.FLASHLIGHT))
        {
            m_inputData.ToggleFlashlight = true;
        }
        else
        {
            m_inputData.ToggleFlashlight = false;
        }
        // While IsInFadingState is set, Escape is ignored and the state stays MAIN_GAME.
        if (m_inputManager.KeyPressed(KEY.ESC) && !IsInFadingState)
        {
          return GAME_STATE.PAUSE_MENU;
        }

        return GAME_STATE.MAIN_GAME;
    }

    /// <summary>
    /// Zeroes both axes only; the action flags in InputData keep their values.
    /// </summary>
    public void ResetInput()
    {
        m_axises.Move = Vector2.zero;
        m_axises.Look = Vector2.zero;
    }
}
