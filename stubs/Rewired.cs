// Stand-in for the Rewired input package: only the members the game and its example host call; plain code, not the vendor's.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Rewired.Data exists through this nested namespace; an empty declaration alone is not seen from another assembly.
namespace Rewired.Data.Mapping
{
    public class HardwareControllerTemplateMap
    {
        public Guid Guid { get; set; }
    }
}

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static void Reset()
        {
            players.Clear();
            mapping.Clear();
        }
    }

    public sealed class PlayerHelper
    {
        readonly Dictionary<int, Player> all = new Dictionary<int, Player>();
        public Player GetPlayer(int id) => all.TryGetValue(id, out Player p) ? p : all[id] = new Player();
        internal void Clear() => all.Clear();
    }

    public sealed class MappingHelper
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public InputAction GetAction(string name) => actions.Find(a => a.name == name);
        public InputAction AddAction(string name)
        {
            var action = new InputAction { id = actions.Count, name = name };
            actions.Add(action);
            return action;
        }
        internal void Clear() => actions.Clear();
    }

    public class InputAction
    {
        public int id;
        public string name;
    }

    public class Player
    {
        Dictionary<string, float> now = new Dictionary<string, float>(), before = new Dictionary<string, float>();
        readonly Dictionary<string, float> pressStart = new Dictionary<string, float>(), pressLength = new Dictionary<string, float>();
        public ControllerHelper controllers { get; } = new ControllerHelper();
        static float Read(Dictionary<string, float> values, string name) => name != null && values.TryGetValue(name, out float v) ? v : 0f;
        public float GetAxis(string name) => Read(now, name);
        public bool GetButton(string name) => Read(now, name) != 0f;
        public bool GetButtonDown(string name) => Read(now, name) != 0f && Read(before, name) == 0f;
        public bool GetButtonUp(string name) => Read(now, name) == 0f && Read(before, name) != 0f;
        public bool GetAnyButtonDown() => now.Keys.Any(GetButtonDown);
        public bool GetButtonTimedPressUp(string name, float minTime, float maxTime) =>
            GetButtonUp(name) && pressLength.TryGetValue(name, out float t) && t >= minTime && t <= maxTime;

        // Host: call once before each frame with that frame's action values.
        public void SetInput(Controller source, IDictionary<string, float> values)
        {
            before = now;
            now = values == null ? new Dictionary<string, float>() : new Dictionary<string, float>(values);
            foreach (string name in now.Keys.Where(GetButtonDown))
                pressStart[name] = Time.time;
            foreach (string name in before.Keys.Where(GetButtonUp))
                pressLength[name] = pressStart.TryGetValue(name, out float start) ? Time.time - start : 0f;
            if (now.Values.Any(v => v != 0f))
                controllers.lastActive = source;
        }
    }

    public sealed class ControllerHelper
    {
        internal Controller lastActive;
        public Keyboard Keyboard { get; } = new Keyboard();
        public Mouse Mouse { get; } = new Mouse();
        public IList<Joystick> Joysticks { get; } = new List<Joystick>();
        public int joystickCount => Joysticks.Count;
        public MapHelper maps { get; } = new MapHelper();
        public Controller GetLastActiveController() => lastActive;
    }

    public sealed class MapHelper
    {
        /// <summary>
        /// skipDisabledMaps is ignored here, and the controller's own map list is searched in
        /// order. In Rewired, true makes the search pass over disabled maps.
        /// </summary>
        public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps) =>
            controller?.maps.Find(m => m != null && m.actionId == actionId);
    }

    public class Controller
    {
        public string name;
        public List<ActionElementMap> maps = new List<ActionElementMap>();
        public IList<IControllerTemplate> Templates = new List<IControllerTemplate>();
        public int templateCount => Templates.Count;
    }

    public sealed class Keyboard : Controller
    {
        public Keyboard() => name = "Keyboard";
    }

    public sealed class Mouse : Controller
    {
        public Mouse() => name = "Mouse";
    }

    public sealed class Joystick : Controller
    {
    }

    public class ActionElementMap
    {
        public int actionId;
        public string elementIdentifierName;
        public int elementIdentifierId;
        public KeyCode keyCode;
        public static explicit operator ControllerElementTarget(ActionElementMap map) =>
            new ControllerElementTarget { elementIdentifierId = map.elementIdentifierId };
    }

    public struct ControllerElementTarget
    {
        public int elementIdentifierId;
    }

    public interface IControllerTemplate
    {
        Guid typeGuid { get; }
        int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results);
    }

    public class ControllerTemplate : IControllerTemplate
    {
        public Guid typeGuid { get; set; }
        public Dictionary<int, int> elementMap = new Dictionary<int, int>();
        public int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results)
        {
            results.Clear();
            if (elementMap.TryGetValue(target.elementIdentifierId, out int id))
                results.Add(new ControllerTemplateElementTarget { element = new ControllerTemplateElement { id = id } });
            return results.Count;
        }
    }

    public struct ControllerTemplateElementTarget
    {
        public ControllerTemplateElement element;
    }

    public class ControllerTemplateElement
    {
        public int id;
    }
}
