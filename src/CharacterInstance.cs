/*
 * Base class for controllable characters. By default the camera sits at the character's own
 * transform, and activation and deactivation fire inspector events. Switching goes through
 * CI_Manager, which accepts requests only from the active character.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterInstance : MonoBehaviour
{
    public UnityEvent onCharacterActivate;
    public UnityEvent onCharacterDeactivate;

    public virtual void GetCameraPose(out Vector3 position, out Quaternion rotation, CharacterInput input)
    {
        position = transform.position;
        rotation = transform.rotation;
    }

    public virtual void OnActivate()
    {
        onCharacterActivate.Invoke();
    }

    public virtual void OnDeactivate()
    {
        onCharacterDeactivate.Invoke();
    }

    public virtual void RequestCharacterSwitch(CharacterInstance newCharacter)
    {
        if (newCharacter == this) return;

        CI_Manager.Instance.CharacterSwitch(this, newCharacter);
    }
}
