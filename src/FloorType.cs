/// <summary>
/// Five floor surfaces, named and ordered like the five footstep sets Level gives
/// CharacterFootsteps.
/// </summary>
public enum FloorType
{
    metalThin,
    metalThick,
    stone,
    liquid,
    wood
}
