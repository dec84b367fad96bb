/*
 * Maps the tag of the floor collider to a FloorType and plays the matching footstep sound.
 * CharacterMovement calls GetFloor on ground hits and calls Footstep once per head-bob cycle.
 */
using UnityEngine;

public class CharacterFootsteps : MonoBehaviour
{
    public MultiAudioSource metalThin;
    public MultiAudioSource metalThick;
    public MultiAudioSource stone;
    public MultiAudioSource liquid;
    public MultiAudioSource wood;

    public FloorType GetFloor(RaycastHit hit)
    {
        // Untagged floors and unknown tags fall back to stone.
        FloorType floor = FloorType.stone;

        // Tags are compared exactly, including letter case.
        switch (hit.collider.gameObject.tag)
        {
            case "MetalThin":
                return FloorType.metalThin;
            case "MetalThick":
                return FloorType.metalThick;
            case "Stone":
                return FloorType.stone;
            case "Liquid":
                return FloorType.liquid;
            case "Wood":
                return FloorType.wood;
        }

        return floor;
    }

    public void Footstep(FloorType floor)
    {
        // A FloorType value without a case here plays nothing.
        switch (floor)
        {
            case FloorType.metalThin:
                metalThin.PlayOneShot();
                break;
            case FloorType.metalThick:
                metalThick.PlayOneShot();
                break;
            case FloorType.liquid:
                liquid.PlayOneShot();
                break;
            case FloorType.stone:
                stone.PlayOneShot();
                break;
            case FloorType.wood:
                wood.PlayOneShot();
                break;
        }
    }
}
