/*
 * Runs the quit confirmation dialog: Show opens it over a parent menu, ConfirmYes quits the
 * application, and ConfirmNo closes it and reopens the parent. Show calls only the interactable
 * toggle on the parent and not the hide toggle, and BackToParentMenu repeats just that one call.
 */
using System;
using UnityEngine;

public class ConfirmExitUI : IMenu
{
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public IMenu SubMenu { get { return null; } }

    public Transform BodyContextTransform => null;

    public ConfirmExitUI(Transform canvas)
    {
        Canvas = canvas;                
        UITransform = Canvas.Find("ConfirmExit");
        if (UITransform == null)
        {
            Debug.Log("Can not find ConfirmExit tranform");
            // The placeholder keeps UITransform non-null, so Show still has a name to send with
            // OPEN_UI.
            UITransform = new GameObject("DefaultConfirmExit").transform;
        }
    }
    
    public void Show(Transform parentMenu)
    {
        try
        {
            ParentMenu = parentMenu;
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, UITransform.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
        }
        catch (NullReferenceException e)
        {            
            throw e;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {          
        if (button.name.Equals("ConfirmYes"))
        {
            Yes();
            return;
        }
        else if (button.name.Equals("ConfirmNo"))
        {
            BackToParentMenu();
            return;            
        }
        // Reached only for names other than the two confirm buttons; nothing else happens.
        Debug.Log("Button name not found");
    }

    private void Yes()
    {        
        Debug.Log("Application.Quit");
        Application.Quit();
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
        }
        catch (NullReferenceException e)
        {            
            // A null ParentMenu or an uninitialised manager is logged here instead of thrown,
            // unlike in Show.
            Debug.LogErrorFormat("EventMangerAndUIManagerAreNotInitialized. {0}", e.Message);
        }
    }
}
