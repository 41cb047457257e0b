/*
 * Binds the canvas's "HUD" child as a menu whose input, show and back handlers do nothing, with no
 * parent, body context or sub menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUD_UI : IMenu {

    public Transform UITransform { get; private set; }
    public Transform Canvas { get; private set; }

    public Icon CheckpointIcon;

    public float TextDuration = 2.0f;
    public float CheckpointDuration = 2.0f;

    UnityEngine.UI.Text m_PickupItemText;
    public Transform ParentMenu { get => null; }
    public Transform BodyContextTransform { get => null; }
    public IMenu SubMenu { get => null; }

    public HUD_UI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = canvas.Find("HUD");
        // When no direct child named "HUD" exists, a message is logged and an empty placeholder
        // object is created, so UITransform stays non-null.
        if (UITransform == null)
        {
            Debug.Log("Load screen not found");
            UITransform = new GameObject("DefaultHUD").transform;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
    }

    public void Show(Transform parentMenu)
    {
    }

    public void BackToParentMenu()
    {
    }
}
