/*
 * Waits delay seconds and then asks switchChar to switch to newChar. This happens automatically on
 * Start when switchOnStart is set, or each time Switch is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchAfterTime : MonoBehaviour
{
    public bool switchOnStart;
    [Tooltip("Wait this many seconds before switching")]
    public float delay;
    public CharacterInstance switchChar;
    public CharacterInstance newChar;

    private void Start()
    {
        if (switchOnStart)
            StartCoroutine(SwitchRoutine());
    }

    public void Switch()
    {
        Debug.Log("Requested switch from " + switchChar.gameObject.name + " to " + newChar.gameObject.name);
        // Each call starts its own coroutine, so repeated calls send repeated switch requests.
        StartCoroutine(SwitchRoutine());
    }

    IEnumerator SwitchRoutine()
    {
        yield return new WaitForSeconds(delay);
        switchChar.RequestCharacterSwitch(newChar);
    }
}
