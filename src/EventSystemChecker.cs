/*
 * On Awake, creates an EventSystem with a StandaloneInputModule if the scene has none, so UI input
 * still works.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{

    void Awake()
    {
        if (FindObjectOfType<EventSystem>() == false)
        {
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();

            var eventModule = eventSystem.AddComponent<StandaloneInputModule>();
            eventModule.forceModuleActive = true;
        }
    }
}
