/*
 * Manages the gameplay settings pop-up. When the pop-up and its Body child exist, its toggles and
 * slider components are registered with SettingsDataUIManager. HandleMouseDown matches button
 * names: Cancel, Default and Accept control the pop-up, three named buttons flip their matching
 * toggle, and names containing "Pieces" go to the slider that is the button's parent. Show and
 * BackToParentMenu open and close the pop-up around a parent menu using OPEN_UI, CLOSE_UI and the
 * UIManager's interactable and hide calls; Show must come first so ParentMenu is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayPopupUI : IMenu
{
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public Transform BodyContextTransform { get; private set; }
    public IMenu SubMenu { get { return null; } }

    /// <summary>
    /// Both arrays stay null when the pop-up or its Body is missing, and the handlers that read
    /// them then throw.
    /// </summary>
    private KorpusSliderBehaviour[] GameplayKorpusSlider;
    private Toggle[] GamePlayToggles;

    /// <summary>
    /// Given to GamePlayToggles by index, in the order GetComponentsInChildren returned them; for
    /// example, the second toggle found is set on.
    /// </summary>
    private bool[] DefaultValues = { false, true, false };
    private float DefaultSensitivityValue= 0.5f;

    public GamePlayPopupUI(Transform canvas)
    {
        Canvas = canvas;        
        UITransform = Canvas.Find("GameplaySettingsPopup");
        if (UITransform == null)
        {
            Debug.Log("Game play pop-up not found");
            UITransform = new GameObject("DefaultGamePlayPopup").transform;
            BodyContextTransform = new GameObject("DefaultGamePlayPopupBodyContext").transform;
            return;
        }
       
        BodyContextTransform = UITransform.Find("Body");
        if (BodyContextTransform != null)
        {
            InitGamePlayData();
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
        if (button.name.Equals("Cancel"))
        {
            BackToParentMenu();
           
        } else if (button.name.Equals("Default"))
        {                     
            SetValuesToDefault();
        }       
        else if (button.name.Equals("Accept"))
        {            
            Managers.Instance.m_UIManager.ApplyAllSettingsChange();
            BackToParentMenu();
        }
        else if (button.name.Equals("InvertXAxis"))
        {           
            Debug.Log(button.name);
            FindAndToggleByButtonName(button.name);
        }

        else if (button.name.Equals("HeadBobbing"))
        {
            Debug.Log(button.name);
            FindAndToggleByButtonName(button.name);
        }

        else if (button.name.Contains("Pieces"))
        {           
            // Reached for any name containing "Pieces" that matched none of the earlier branches.
            HandleKorpusSlider(button);
        }
        
        else if (button.name.Equals("Crosshairs"))
        {
            Debug.Log(button.name);
            FindAndToggleByButtonName(button.name);
        }
    }

    public void BackToParentMenu()
    {
        // There is no try block here, so a null ParentMenu or an uninitialised manager throws to
        // the caller, including from the Cancel and Accept branches.
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
        Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
        Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);

    }

    private void InitGamePlayData()
    {              
        GamePlayToggles = UITransform.GetComponentsInChildren<Toggle>(true);

        if (GamePlayToggles != null)
        {            
            SettingsDataUIManager.Instance.initToggles(GamePlayToggles);                      
        }

        GameplayKorpusSlider = UITransform.GetComponentsInChildren<KorpusSliderBehaviour>(true);

        if (GameplayKorpusSlider != null)
        {            
            SettingsDataUIManager.Instance.initKorpusSliders(GameplayKorpusSlider);           
        }
    }

    private void HandleKorpusSlider(RectTransform button)
    {    
        Array.Find(GameplayKorpusSlider, (slider) => slider.name.Equals(button.parent.name)).HandlePiecesClick(button);
    }

    private void FindAndToggleByButtonName(string buttonName)
    {
        // The toggle is found by the button name plus "Toggle": clicking InvertXAxis flips
        // InvertXAxisToggle. With no match Array.Find returns null and the next line throws.
        var foundToggle = Array.Find(GamePlayToggles, (toggle) => toggle.name.Equals(buttonName + "Toggle"));
        foundToggle.isOn = !foundToggle.isOn; 

    }


    private void SetValuesToDefault()
    {
        
        for (int index = 0; index < GamePlayToggles.Length; index++)
        {
            Debug.Log(GamePlayToggles[index].name);
            Debug.Log(DefaultValues[index]);
            GamePlayToggles[index].isOn = DefaultValues[index];
        }

        // Only index 0 gets a default; any other sliders keep their values.
        GameplayKorpusSlider[0].SetDefaultValue(DefaultSensitivityValue);
        
    }
}
