/*
 * A character fixed at its own transform that only lets the player turn the camera, taking
 * position from the base pose and rotation from CharacterLook.
 */
using UnityEngine;

public class CI_LockedLook : CharacterInstance
{
    CharacterLook look;

    private void Awake()
    {
        look = GetComponentInChildren<CharacterLook>();

    }

    public override void GetCameraPose(out Vector3 position, out Quaternion rotation, CharacterInput input)
    {
        base.GetCameraPose(out position, out rotation, input);

        look.CamUpdate(input);
        rotation = look.rotation;
    }
}
