/*
 * A ScriptableObject that picks the sprite glyph for the input bound to an action for a Rewired
 * player. ShowGlyph decides whether the player last used the keyboard and mouse or the first
 * joystick. ShowGlyphKeyboard looks up the key, falling back to mouse buttons. ShowGlyphController
 * maps the joystick element through the controller's first template to a TemplateGlyphMap. Sprites
 * come from the serialized lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using Rewired.Data;
using Rewired.Data.Mapping;

[CreateAssetMenu(fileName = "Glyph Lookup", menuName = "Airshot / Glyph Lookup", order = 1)]
public class UIGlyphLookup : ScriptableObject
{
    public List<KeyboardGlyph> keyGlyphs;
    public List<TemplateGlyphMap> templateMaps =  new List<TemplateGlyphMap>();
    public List<UIGlyph> mouseGlyphs;

    /// <summary>
    /// Set on every ShowGlyph call to the controller it resolves.
    /// </summary>
    Controller lastController;

    /// <summary>
    /// Reused for every template lookup, so a new list is not allocated each call.
    /// </summary>
    List<ControllerTemplateElementTarget> _tempTemplateElementTargets = new List<ControllerTemplateElementTarget>();

    public Sprite ShowGlyph(Player p, string actionString)
    {
        Controller lastKnownController = p.controllers.GetLastActiveController();
        // With no recent activity, the first joystick is preferred, otherwise the keyboard.
        if (lastKnownController == null)
        {
            if (p.controllers.joystickCount > 0)
                lastKnownController = p.controllers.Joysticks[0];
            else
                lastKnownController = p.controllers.Keyboard;
        }

        if(lastKnownController != lastController)
        {
            lastController = lastKnownController;
        }

        if(!string.IsNullOrEmpty(actionString))
        {
            InputAction action = ReInput.mapping.GetAction(actionString);
            if (action != null && (lastController == p.controllers.Keyboard || lastController == p.controllers.Mouse))
                return ShowGlyphKeyboard(p, p.controllers.Keyboard, p.controllers.Mouse, action);


            // Only the first joystick is matched; any other active joystick yields null.
            if (action != null && lastController == p.controllers.Joysticks[0])
                return ShowGlyphController(p, lastController, action);
        }

        return null;
    }

    private Sprite ShowGlyphKeyboard(Player p, Controller kControl, Controller mControl, InputAction action)
    {
        ActionElementMap map = p.controllers.maps.GetFirstElementMapWithAction(kControl, action.id, true);

        if(map == null)
        {
            map = p.controllers.maps.GetFirstElementMapWithAction(mControl, action.id, true);
            // Mouse glyphs are chosen by list position (0 left, 1 right, 2 middle) from the
            // element's name; with no mouse binding, map?. gives null, no case matches and null is
            // returned.
            switch (map?.elementIdentifierName)
            {
                case "Left Mouse Button":
                    return mouseGlyphs[0].glyph;
                case "Right Mouse Button":
                    return mouseGlyphs[1].glyph;
                case "Middle Mouse Button":
                    return mouseGlyphs[2].glyph;

            }
            return null;
        }

        KeyCode k = map.keyCode;
        
        // The first non-null entry whose KeyCode matches wins.
        for (int i = 0; i < keyGlyphs.Count; i++)
        {
            if (keyGlyphs[i] != null && keyGlyphs[i].keyCode == k)
            {
                return keyGlyphs[i].glyph;
            }
        }

        return null;
    }

    Sprite ShowGlyphController(Player p, Controller controller, InputAction action)
    {
        var joyMap = p.controllers.maps.GetFirstElementMapWithAction(controller, action.id, true);

        // No binding, or a controller with no template, means no glyph.
        if (joyMap == null || controller.templateCount == 0) return null;

        IControllerTemplate template = controller.Templates[0];
        if (template.GetElementTargets((ControllerElementTarget)joyMap, _tempTemplateElementTargets) == 0) return null; // template does not contain this element
        // When the element maps to several template elements, only the first is used.
        var tet = _tempTemplateElementTargets[0];

        for (int i = 0; i < templateMaps.Count; i++)
        {
            if (templateMaps[i] == null) continue;
            if (templateMaps[i].template == null) continue;
            // Maps are matched by the template type's GUID; the first match returns even if it
            // holds no glyph for the element.
            if (templateMaps[i].template.Guid != template.typeGuid) continue;

            return templateMaps[i].GetGlyph(tet.element.id);
        }
        return null;
    }
}

[System.Serializable]
public class KeyboardMap
{
    
}

[System.Serializable]
public class KeyboardGlyph
{
    public Sprite glyph;
    public KeyCode keyCode;
}

[System.Serializable]
public class TemplateGlyphMap
{
    public HardwareControllerTemplateMap template;
    public List<UIGlyph> glyphs;

    /// <summary>
    /// Linear search by element identifier id; null entries are skipped and null is returned when
    /// nothing matches.
    /// </summary>
    public Sprite GetGlyph(int id)
    {
       for(int i = 0; i < glyphs.Count; i++)
        {
            if (glyphs[i] == null) continue;
            if (glyphs[i].elementIdentifierID == id)
                return glyphs[i].glyph;
        }

        return null;
    }
}

[System.Serializable]
public class UIGlyph
{
    public Sprite glyph;
    /// <summary>
    /// Compared with the template element id in GetGlyph; mouseGlyphs ignores it and uses list
    /// position.
    /// </summary>
    public int elementIdentifierID;
    public string name;
}
