/*
 * Shows a pressed state while a pointer hovers over this control, and when the pointer lifts here
 * it calls PenCancel and hides itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PenCancel : Selectable
{
    [SerializeField]
    private Ingame ingame;
    
    public override void OnPointerEnter(PointerEventData eventData)
    {
        DoStateTransition(SelectionState.Pressed, false);
        EventSystem.current.SetSelectedGameObject(gameObject);
        // Marking this object as the press target sends the pointer-up here, even for a drag
        // started elsewhere.
        eventData.pointerPress = gameObject;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        DoStateTransition(SelectionState.Normal, false);
        EventSystem.current.SetSelectedGameObject(null);
        eventData.pointerPress = null;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        ingame.PenCancel();
        gameObject.SetActive(false);
    }
}
