using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires onInteract when used; with a keyItem set, only while that item is held.
/// </summary>
public class SimpleInteractable : MonoBehaviour, ICInteractable
{
    public HeldItem keyItem;
    public string promptText;
    private ButtonPrompt myPrompt;
    public UnityEvent onInteract;

    private void Awake()
    {
        myPrompt = new ButtonPrompt(promptText);
    }

    public bool GetInteractable()
    {
        return true;
    }

    public ButtonPrompt GetPrompt()
    {
        return myPrompt;
    }

    public void OnHighlight()
    {

    }

    public void OnHighlightEnd()
    {

    }

    public void OnInteract(CharacterInteraction c)
    {
        if (keyItem == null || c.item == keyItem)
            onInteract.Invoke();
    }
}
