using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{

    void Awake()
    {
        // Adds an EventSystem with a standalone input module only when the scene has none, so the
        // UI receives input.
        if (FindObjectOfType<EventSystem>() == false)
        {
            var eventSytem = new GameObject("EventSystem");
            eventSytem.AddComponent<EventSystem>();

            var eventModule = eventSytem.AddComponent<StandaloneInputModule>();
            eventModule.forceModuleActive = true;
        }
    }
}
