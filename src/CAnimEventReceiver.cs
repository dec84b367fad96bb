/*
 * Animation event hooks that empty the held item and play the pickup again when enabled.
 */
using UnityEngine;

public class CAnimEventReceiver : MonoBehaviour
{
    public CharacterInteraction c;

    public void AutoDrop()
    {
        c.item = null;
        c.fpsHands.SetInteger("ItemType", -1);
    }

    private void OnEnable()
    {
        c.AutoPickup();
    }
}
