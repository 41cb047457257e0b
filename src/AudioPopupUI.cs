/*
 * Runs the audio settings pop-up. The constructor finds the pop-up under the canvas and registers
 * its slider components with SettingsDataUIManager. HandleMouseDown picks an action by button
 * name. Show stores the parent menu, raises OPEN_UI with the pop-up's name and makes the
 * UIManager's interactable and hide calls on the parent. BackToParentMenu raises CLOSE_UI, reopens
 * the parent by name and repeats those same two calls, so Show must run first to set ParentMenu.
 */
using System;
using UnityEngine;

public class AudioPopupUI : IMenu
{
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public IMenu SubMenu { get { return null; } }
    public Transform BodyContextTransform { get; private set; }
    /// <summary>
    /// Filled only when the pop-up and its Body child exist; otherwise it stays null and the reset
    /// and slider handlers throw.
    /// </summary>
    private KorpusSliderBehaviour[] AudioKorpusSliders;

    /// <summary>
    /// Matched to AudioKorpusSliders by index: the first slider found gets the first value, and so
    /// on.
    /// </summary>
    private float[] DefaultValues = { 0.9f, 0.9f, 0.9f };

    public AudioPopupUI(Transform canvas)
    {        
        Canvas = canvas;
        UITransform = Canvas.Find("AudioPopupNew");
        if (UITransform == null)
        {
            Debug.Log("Audio pop-up not found");
            // Placeholders keep both transforms non-null when the canvas lacks the pop-up, but no
            // sliders are set up.
            UITransform = new GameObject("DefaultAudioPopup").transform;
            BodyContextTransform = new GameObject("DefaultAudioPopupBodyContext").transform;
            return;
        }

        BodyContextTransform = UITransform.Find("Body");
        if (BodyContextTransform != null)
        {
            InitAudioData();
        }
    }    

    public void Show(Transform parentMenu)
    {
        try
        {
            ParentMenu = parentMenu;
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, UITransform.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);           
            Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        }
        catch (NullReferenceException e)
        {           
            throw e;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {       
        if (button.name.Equals("CancelAudio"))
        {
            BackToParentMenu();            
        }
        else if (button.name.Equals("DefaultAudio"))
        {            
            SetValuesToDefault();
        }        
        else if (button.name.Equals("AcceptAudio"))
        {            
            // Settings are applied through the UIManager before the pop-up closes; Cancel closes
            // without that call.
            Managers.Instance.m_UIManager.ApplyAllSettingsChange();
            BackToParentMenu();
        }
        else if (button.name.Contains("Pieces"))
        {           
            // Any button whose name contains "Pieces" is treated as a piece of a slider.
            HandleKorpusSlider(button);
        }
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);            
            Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        }
        catch (NullReferenceException e)
        {
            Debug.LogError(e.StackTrace);
        }
    }

    private void InitAudioData()
    {              
        // Passing true includes sliders on inactive objects, so they are found while the pop-up is
        // hidden.
        AudioKorpusSliders = UITransform.GetComponentsInChildren<KorpusSliderBehaviour>(true);

        if (AudioKorpusSliders != null)
        {            
            SettingsDataUIManager.Instance.initKorpusSliders(AudioKorpusSliders);                      
        }
    }

    private void HandleKorpusSlider(RectTransform button)
    {    
        // The clicked piece's parent must share its name with a slider; with no match Array.Find
        // returns null and the call throws NullReferenceException.
        Array.Find(AudioKorpusSliders, (slider) => slider.name.Equals(button.parent.name)).HandlePiecesClick(button);
    }

    private void SetValuesToDefault()
    {                
        for (int index = 0; index < AudioKorpusSliders.Length; index++)
        {
            AudioKorpusSliders[index].SetDefaultValue(DefaultValues[index]);
        }       
    }
}
