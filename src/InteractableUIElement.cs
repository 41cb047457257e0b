/*
 * Relays pointer down, up, enter and exit on a UI element to the shared event manager as one
 * INTERACT_UI event. Each event carries the interaction kind and this element's RectTransform, so
 * listeners can tell which element was used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractableUIElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    private RectTransform rectTransform;

    private void Awake()
    {
        // Cached once so each pointer callback passes the same RectTransform.
        rectTransform = GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Managers.Instance.m_EventManager.TriggerEvent<INTERACTION, RectTransform>(EVENT.INTERACT_UI, INTERACTION.MOUSE_DOWN, rectTransform);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Managers.Instance.m_EventManager.TriggerEvent<INTERACTION, RectTransform>(EVENT.INTERACT_UI, INTERACTION.MOUSE_UP, rectTransform);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Managers.Instance.m_EventManager.TriggerEvent<INTERACTION, RectTransform>(EVENT.INTERACT_UI, INTERACTION.MOUSE_ENTER, rectTransform);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Managers.Instance.m_EventManager.TriggerEvent<INTERACTION, RectTransform>(EVENT.INTERACT_UI, INTERACTION.MOUSE_EXIT, rectTransform);
    }
}
