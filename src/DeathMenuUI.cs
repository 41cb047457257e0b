/*
 * Drives the death screen. The constructor stops all audio and binds the canvas's "DeathScreen"
 * child. HandleMouseDown chooses an action from the clicked button's name. Both handled buttons
 * set the time scale back to 1, stop audio, open the HUD and request a scene transition, either to
 * the last checkpoint or to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class DeathMenuUI : IMenu
{    

    public Transform Canvas { get; private set; }
    public IMenu SubMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public Transform ParentMenu { get => null; }
    public Transform BodyContextTransform{ get => null; }

    public DeathMenuUI(Transform canvas)
    {
        Canvas = canvas;
        // Transform.Find with a plain name looks only at direct children of the canvas. On a miss,
        // a new empty object stands in, so UITransform is not null after construction.
        UITransform = canvas.Find("DeathScreen");
        Managers.Instance.m_AudioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
        if (UITransform == null)
        {
            Debug.Log("Deathscreen not found");
            UITransform = new GameObject("DefaultDeathScreen").transform;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
        try
        {
            if (button.name.Equals("LoadGame"))
            {
                Time.timeScale = 1;
                Managers.Instance.m_AudioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
                Managers.Instance.m_EventManager.TriggerEvent<float>(EVENT.CHANGE_PLAYER_HEALTH, -100.0f);
                Managers.Instance.m_EventManager.TriggerEvent<string>(EVENT.OPEN_UI, "HUD");
                Managers.Instance.m_EventManager.TriggerEvent<TRANSITION_TO>(EVENT.SCENE_TRANSITION, TRANSITION_TO.LAST_CHECKPOINT);
            }

            else if (button.name.Equals("QuitToMainMenu"))
            {
                Time.timeScale = 1;
                Managers.Instance.m_AudioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
                Managers.Instance.m_EventManager.TriggerEvent<string>(EVENT.OPEN_UI, "HUD");
                Managers.Instance.m_EventManager.TriggerEvent<TRANSITION_TO>(EVENT.SCENE_TRANSITION, TRANSITION_TO.MAIN_MENU);
            }

            //pass it to the submenu to handle we are in alternative case
            else
            {
                // Any other button name goes to SubMenu. A NullReferenceException raised in any
                // branch is caught and logged, not rethrown.
                SubMenu.HandleMouseDown(button);
            }
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log(e);
        }
    }

    public void Show(Transform parentMenu)
    {
    }

    public void BackToParentMenu()
    {
    }
}
