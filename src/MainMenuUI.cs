/*
 * Handles the root menu. Named buttons start a scene transition or open the options or exit
 * confirmation sub-menu, and any other name is forwarded to the current SubMenu. Construction
 * primes SubMenu with a ConfirmExitUI and shows the Continue button only when the UIManager
 * reports saved data. The menu has no parent, so a back action opens the exit confirmation.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class MainMenuUI : IMenu
{
    public Transform Canvas { get; private set; }
    public IMenu SubMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public Transform ParentMenu => null;

    public Transform BodyContextTransform => null;

    public MainMenuUI(Transform canvas)
    {      
        Canvas = canvas;
        UITransform = canvas.Find("MainMenu");
        if (UITransform == null)
        {
            Debug.Log("Main menu not found");
            UITransform = new GameObject("DefaultMainMenu").transform;
        }
        SetDefaultSubMenu();
        EnableContinueButtonIfSaveDataExist();
    }

    public void HandleMouseDown(RectTransform button)
    {
        try
        {
            if (button.name.Equals("Play"))
            {
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.SCENE_TRANSITION, TRANSITION_TO.ACT_0);// this workaround causes the UI to disable
            }
            else if (button.name.Equals("Continue"))
            {
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.SCENE_TRANSITION, TRANSITION_TO.CONTINUE);// this workaround causes the UI to disable  
                Managers.Instance.m_AudioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);// Stop Music and Ambient
            }
            else if (button.name.Equals("Options"))
            {
                // A new OptionsUI is built on each click, the main menu is closed, and the options
                // open with this menu as their parent.
                SubMenu = new OptionsUI(Canvas);
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
                SubMenu.Show(this.UITransform);
            }
            else if (button.name.Equals("Credits"))
            {
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.SCENE_TRANSITION, TRANSITION_TO.CREDITS_FROM_BUTTON_MENU);
            }
            else if (button.name.Equals("Exit"))
            {
                SubMenu = new ConfirmExitUI(Canvas);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, true);
                SubMenu.Show(this.UITransform);
            }
            else
            {
                // Unmatched names such as ConfirmYes and ConfirmNo go to the last opened sub-menu;
                // a ConfirmExitUI is created first if there is none.
                if (SubMenu == null)
                {
                    this.SubMenu = new ConfirmExitUI(Canvas);
                }
                SubMenu.HandleMouseDown(button);
            }
        }
        catch (NullReferenceException e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Does nothing; the main menu sets itself up in its constructor.
    /// </summary>
    public void Show(Transform parentMenu)
    {             
       
    }

    public void BackToParentMenu()
    {
        this.SubMenu = new ConfirmExitUI(Canvas);
        this.SubMenu.Show(this.UITransform);
    }

    private void SetDefaultSubMenu() {
        try
        {
            // Showing a ConfirmExitUI and closing it at once sets SubMenu before any click; any
            // exception during this priming is swallowed.
            this.SubMenu = new ConfirmExitUI(Canvas);
            this.SubMenu.Show(this.UITransform);
            this.SubMenu.BackToParentMenu();
        }
        catch { }
    }

    private void EnableContinueButtonIfSaveDataExist()
    {
        // Needs a Buttons child holding a Continue child under UITransform; Find returns null
        // otherwise and this line throws.
        UITransform.Find("Buttons").Find("Continue").gameObject.SetActive(Managers.Instance.m_UIManager.IsSavedDataExist());
    }
   
}
