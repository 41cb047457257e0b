/*
 * Handles clicks in the note view: Rotate asks the UIManager to rotate the viewed object, and
 * Close raises CHANGE_GAMESTATE with MAIN_GAME. It has no parent or sub-menu, so Show and
 * BackToParentMenu do nothing.
 */
using System;
using UnityEngine;

public class NoteViewUI : IMenu
{    
    public Transform Canvas { get; private set; }
    public Transform UITransform { get; private set; }
    public Transform ParentMenu => null;
    public IMenu SubMenu { get { return null; } }
    public Transform BodyContextTransform => null;

    public NoteViewUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = Canvas.Find("NoteView");
        if (UITransform == null)
        {
            Debug.Log("Note view not found");
            // The placeholder keeps UITransform non-null when the canvas has no NoteView.
            UITransform = new GameObject("DefaultNoteView").transform;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
        try
        {                       
            if (button.name.Equals("Rotate"))
            {
                Managers.Instance.m_UIManager.OnRotateObjectInNoteView();
            }
            else if (button.name.Equals("Close"))
            {                                
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_GAME);
            }
        }
        catch (NullReferenceException e)
        {
            // A NullReferenceException from either branch is logged with its message instead of
            // being thrown.
            Debug.LogErrorFormat("EventManagerIsNotInitialized. {0}", e.Message);
        }
    }

    public void Show(Transform parentMenu)
    {       
       
    }

    public void BackToParentMenu()
    {        
       
    }
}
