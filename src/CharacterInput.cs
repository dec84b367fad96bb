/*
 * Wraps a Rewired player and gates axis reads and most button reads on ReceiveInput, returning
 * zero vectors or false when input is off.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInput : MonoBehaviour
{
    //Rewired
    int playerId;
    Rewired.Player player;

    public UIGlyphLookup lookup;
    
    public bool ReceiveInput;

    private void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }

    public Vector3 MoveVector()
    {
        if (!ReceiveInput) return Vector3.zero;
        // Normalizing means diagonals aren't faster, and any nonzero tilt becomes full length.
        return new Vector3(player.GetAxis("MoveX"), 0, player.GetAxis("MoveZ")).normalized;
    }

    public bool GetAnyButtonDown()
    {
        return player.GetAnyButtonDown();
    }

    public Vector2 LookVector()
    {
        if (!ReceiveInput) return Vector2.zero;
        return new Vector2(player.GetAxis("LookX"), player.GetAxis("LookY"));
    }

    public bool GetButtonDown(string buttonId)
    {
        // UIOpen passes even when input is off, so that action can still be read while all other
        // input is blocked.
        return player.GetButtonDown(buttonId) && (ReceiveInput || buttonId.Equals("UIOpen"));
    }

    public bool GetButton(string buttonId)
    {
        return player.GetButton(buttonId) && ReceiveInput;
    }

    public bool GetButtonTap(string buttonId)
    {
        return player.GetButtonTimedPressUp(buttonId, 0, 0.25f) && ReceiveInput;
    }

    public bool GetButtonUp(string buttonId)
    {
        // Unlike the other button reads, releases are reported even when input is off.
        return player.GetButtonUp(buttonId);
    }

    public Sprite LookupSprite(string action)
    {
        return lookup.ShowGlyph(player, action);
    }
}
