/// <summary>
/// Something the player can highlight and use; CharacterInteraction finds it on the collider's
/// object.
/// </summary>
public interface ICInteractable
{
    bool GetInteractable();
    ButtonPrompt GetPrompt();
    void OnHighlight();
    void OnHighlightEnd();
    void OnInteract(CharacterInteraction c);
}
