/*
 * Drives the graphics options pop-up. The constructor finds the pop-up under the canvas and
 * collects every child dropdown, slider and toggle, inactive ones included. It hands them to
 * SettingsDataUIManager.Instance, which fills in their options and saved values. Clicks arrive in
 * HandleMouseDown and are routed by the clicked object's name: cancel, restore defaults, accept,
 * step a slider or flip a toggle. Show and BackToParentMenu must be called as a pair, because each
 * flips the parent menu's hidden and interactable state rather than setting it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsPopupUI : IMenu
{
	/// <summary>
	/// These arrays are filled only when the Body child exists, and GetComponentsInChildren returns
	/// the controls in hierarchy order, which SetValuesToDefault depends on.
	/// </summary>
	private Dropdown[] GraphicDropdowns;
    private Toggle[] GraphicToggles;
    private KorpusSliderBehaviour[] GraphicKorpusSlider;

    #region Main IMenu Attributes component
    public Transform UITransform { get; private set; } //Menu layout
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public IMenu SubMenu { get { return null; } }
    public Transform BodyContextTransform { get; private set; }
    #endregion

    #region Save default value
    private float DefaultBrightnessValue = 0.5f;
    /// <summary>
    /// Defaults are positional: entry i goes to GraphicDropdowns[i], so the order of the dropdowns
    /// in the hierarchy decides which value each one gets.
    /// </summary>
    private int[] DefaultGraphicValues = new int[] { 0, 2, 0, 1 };
    private bool DefaultToggleValue = true;
    #endregion
    public GraphicsPopupUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = Canvas.Find("GraphicsPopupNew");
        
        if (UITransform == null)
        {
            Debug.Log("Graphics pop-up not found");
            // Placeholder objects give Show and BackToParentMenu a transform whose name they can
            // read; on this path the control arrays are never filled.
            UITransform = new GameObject("DefaultGraphicsPopup").transform;
            BodyContextTransform = new GameObject("DefaultGraphicsPopupBodyContext").transform;
        }
        else
        {
            BodyContextTransform = UITransform.Find("Body");
            if(BodyContextTransform != null)
            {
                InitGraphicData();
            }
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
        catch (System.NullReferenceException e) { throw e; }
    }

    public void HandleMouseDown(RectTransform button)
    {
        if (button.name.Equals("CancelGraphics"))
        {
            BackToParentMenu();
        }
        else if (button.name.Equals("DefaultGraphics"))
        {
            SetValuesToDefault();
        }
        else if (button.name.Equals("AcceptGraphics"))
        {
            Managers.Instance.m_UIManager.ApplyAllSettingsChange();
            BackToParentMenu();
        }
        else if (button.name.Contains("Pieces"))
        {
            // Slider step buttons are matched loosely, by any name containing Pieces, and are
            // handed to the slider that owns them.
            HandleKorpusSlider(button);
        }
        else if (button.name.Equals("DepthOfField"))
        {
            Debug.Log(button.name);
            FindAndToggleByButtonName(button.name);
        }
    }

    public void BackToParentMenu()
    {
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
        Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
    }

    #region Init value
    private void InitGraphicData()
    {
        GraphicDropdowns = UITransform.GetComponentsInChildren<Dropdown>(true);
        if (GraphicDropdowns != null)
        {
            SettingsDataUIManager.Instance.initDropdowns(GraphicDropdowns);
        }

        GraphicKorpusSlider = UITransform.GetComponentsInChildren<KorpusSliderBehaviour>(true);
        if(GraphicKorpusSlider != null)
        {
            SettingsDataUIManager.Instance.initKorpusSliders(GraphicKorpusSlider);
        }
        GraphicToggles = UITransform.GetComponentsInChildren<Toggle>(true);
        if (GraphicToggles != null)
        {
            SettingsDataUIManager.Instance.initToggles(GraphicToggles);
        }
    }

    #endregion

    private void HandleKorpusSlider(RectTransform button)
    {
        // Array.Find returns the first slider whose name equals the clicked button's parent name,
        // so each step button must sit directly under its slider object.
        System.Array.Find(GraphicKorpusSlider, (slider) => slider.name.Equals(button.parent.name)).HandlePiecesClick(button);
    }

    private void FindAndToggleByButtonName(string buttonName)
    {
        // The toggle must be named after the button plus Toggle, so DepthOfField maps to
        // DepthOfFieldToggle; flipping isOn fires the listener that initToggles registered.
        var toggle = System.Array.Find(GraphicToggles, (toggle) => toggle.name.Equals(buttonName + "Toggle"));
        toggle.isOn = !toggle.isOn;
    }

    private void SetValuesToDefault()
    {
        // This only changes the controls themselves; the values reach the settings list when
        // SettingsDataUIManager.Save reads every registered control.
        GraphicKorpusSlider[0].SetDefaultValue(DefaultBrightnessValue);
        for (int i = 0; i < GraphicDropdowns.Length; i++)
        {
            GraphicDropdowns[i].value = DefaultGraphicValues[i];
        }
        GraphicToggles[0].isOn = DefaultToggleValue;
    }

}
