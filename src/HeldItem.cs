/*
 * Lets the player pick up an item through the interaction interface. Interacting fires the item's
 * event, drops any item already held, stores this one in the character's item slot, sets the hand
 * animation parameters and hides the object. ButtonPrompt carries the prompt text, built once from
 * pickupText in Awake.
 */
using UnityEngine;

public class ButtonPrompt
{
    public string prompt;
    public bool disabled;

    public ButtonPrompt(string p) { prompt = p; }
}

public class HeldItem : MonoBehaviour, ICInteractable
{
   
    public string pickupText;
    /// <summary>
    /// Built in Awake, so later changes to pickupText do not reach the prompt.
    /// </summary>
    private ButtonPrompt myPrompt;
    public UnityEngine.Events.UnityEvent Interact;
    public int itemType;
    public bool activateOnDrop;
    public bool dropOnInteract;

    private void Awake()
    {
        myPrompt = new ButtonPrompt(pickupText);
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

    public void OnInteractKeyItem(CharacterInteraction c, SimpleInteractable i)
    {
        if (dropOnInteract)
            c.fpsHands.SetTrigger("PutDown");

    }

    public void Drop(CharacterInteraction c)
    {
        // Drop clears the slot; the object shows again only with activateOnDrop.
        c.item = null;
        if (activateOnDrop) gameObject.SetActive(true);
    }

    public void OnInteract(CharacterInteraction c)
    {
        Interact.Invoke();

        // Dropping first clears the slot and lets the old item reappear if its activateOnDrop is
        // set, before this item takes the slot.
        if (c.item != null)
            c.item.Drop(c);
        c.item = this;
        c.fpsHands.SetInteger("ItemType", itemType);
        c.fpsHands.SetTrigger("PickUp");
        gameObject.SetActive(false);
    }
}
