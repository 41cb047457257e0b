using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game pause menu; Show and BackToParentMenu do nothing because it is opened and closed through
/// game state changes.
/// </summary>
public class PauseMenuUI : IMenu
{
    public Transform Canvas { get; private set; }
    public IMenu SubMenu { get; private set; }
    public Transform UITransform { get; private set; }
    private Text m_TextCurrentObjective;
    public Transform ParentMenu => null;

    public Transform BodyContextTransform => null;

    public PauseMenuUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = canvas.Find("PauseMenu");
        if (UITransform == null)
        {
            this.UITransform = new GameObject("DefaultPauseMenu").transform;
        } else
        {
            m_TextCurrentObjective = UITransform.Find("TextCurrentObjective").GetComponent<Text>();

            // Set the initial visibility of the RestartFromCheckpoint button.       
            Canvas.Find("PauseMenu").GetChild(2).Find("RestartFromCheckpoint").gameObject.SetActive(Managers.Instance.m_UIManager.IsSavedDataExist());
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
        try
        {
            if (button.name.Equals("Resume"))
            {
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_GAME);
            } else if (button.name.Equals("RestartFromCheckpoint"))
            {                
                // Time scale is restored before leaving because the pause froze it, and the loaded
                // scene would otherwise stay frozen.
                Time.timeScale = 1;//unfreeze the game                
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, "HUD");
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.SCENE_TRANSITION, TRANSITION_TO.LAST_CHECKPOINT);
            }
          
            else if (button.name.Equals("Options"))
            {
                SubMenu = new OptionsUI(this.Canvas);               
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
                SubMenu.Show(this.UITransform);
            }
            else if (button.name.Equals("QuitToMainMenu"))
            {
                Time.timeScale = 1;//unfreeze the game                
                // The HUD is reopened before the scene transition so it is not left hidden by the
                // pause.
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, "HUD");// show the huuuds again                               
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.SCENE_TRANSITION, TRANSITION_TO.MAIN_MENU);
            }
            else if (button.name.Equals("Exit"))
            {                            
                SubMenu = new ConfirmExitUI(Canvas);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, true);
                SubMenu.Show(this.UITransform);
            }
            else
            {
                // Unmatched buttons go to the last opened sub-menu; when none was opened this
                // throws and ends in the catch below, which logs the failure with its message.
                SubMenu.HandleMouseDown(button);
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("EventManagerAndUIManagerAreNotInitialized. {0}", e.Message);
        }
    }

    /// <summary>
    /// Call again after a save so the checkpoint restart button appears once saved data exists.
    /// The DefaultPauseMenu made for a canvas without a pause menu has no such button.
    /// </summary>
    public void ShowRestartFromCheckpointButton()
    {
        if (Canvas.Find("PauseMenu") != null)
        {
            Canvas.Find("PauseMenu").GetChild(2).Find("RestartFromCheckpoint").gameObject.SetActive(Managers.Instance.m_UIManager.IsSavedDataExist());
        }
    }

    public void Show(Transform parentMenu)
    {       
       
    }

    public void BackToParentMenu()
    {      
    }
}
