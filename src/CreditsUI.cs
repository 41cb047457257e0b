/*
 * Shows the credits screen over a parent menu and returns to it when Back is clicked. Show raises
 * only OPEN_UI, and BackToParentMenu raises only CLOSE_UI followed by OPEN_UI with the parent's
 * name; neither calls the UIManager.
 */
using System;
using UnityEngine;

public class CreditsUI : IMenu
{
    public Transform ParentMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public Transform Canvas { get; private set; }

    public IMenu SubMenu { get { return null; } }

    public Transform BodyContextTransform => null;

    public CreditsUI(Transform canvas)
    {        
        UITransform = canvas.Find("Credits");
        if (UITransform == null)
        {
            Debug.Log("Credits not found");
            // The placeholder keeps UITransform non-null so Show has a name to send.
            UITransform = new GameObject("DefaultCredits").transform;
        }
    }
    
    public void Show(Transform parentMenu)
    {
        try
        {            
            ParentMenu = parentMenu;
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, UITransform.name);
        }
        catch (NullReferenceException e)
        {            
            throw e;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
        if (button.name.Equals("Back"))
        {
            BackToParentMenu();
        }
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
        }
        catch
        {
            // The bare catch logs any exception from the two events, including one from a null
            // ParentMenu, under one fixed message.
            Debug.LogError("EventMangerIsNotInitialized");
        }
    }
}
