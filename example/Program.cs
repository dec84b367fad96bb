// The host: it loads the example level and plays it from typed lines, doing the engine's part on
// the stand-ins in stubs/ (see README for the input format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    /// <summary>A fresh engine with the level loaded.</summary>
    public static void Start()
    {
        Engine.Reset();
        Level.Register();
        SceneManager.LoadScene("Factory");
    }

    /// <summary>Carries out one input line and returns the state line.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return line;
        if (words[0] == "click")
        {
            // As in Unity, a click reaches a button in a frame's EventSystem update, after its Start calls.
            Play(Time.frameStep, Array.Empty<string>());
            Click(words[1], words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : (Vector2?)null);
        }
        else if (words[0] == "slide")
            Level.slider.value = Number(words[1]);
        else
            Play(Number(words[0]), words.Skip(1));
        return State();
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Runs frames for that many seconds while the tokens are held.</summary>
    private static void Play(float seconds, IEnumerable<string> tokens)
    {
        var values = new Dictionary<string, float>();
        bool pad = false, reset = false;
        foreach (string token in tokens)
        {
            if (token == "reset")
            {
                reset = true;
                continue;
            }
            bool fromPad = token.StartsWith("pad:");
            pad |= fromPad;
            string[] pair = token.Substring(fromPad ? 4 : 0).Split('=');
            values[pair[0]] = pair.Length > 1 ? Number(pair[1]) : 1;
        }
        if (reset) CrossPlatformInputManager.SetButtonDown("ResetObject");
        int frames = Mathf.RoundToInt(seconds / Time.frameStep);
        for (int i = 0; i < frames && !Application.isQuitting; i++)
        {
            Player player = ReInput.players.GetPlayer(0);
            player.SetInput(pad ? player.controllers.Joysticks[0] : (Controller)player.controllers.Keyboard, values);
            Engine.RunFrame();
            PlayHandsClip();
        }
        if (reset) CrossPlatformInputManager.SetButtonUp("ResetObject");
    }

    /// <summary>The hands' PutDown clip ends with an animation event that calls AutoDrop.</summary>
    private static void PlayHandsClip()
    {
        Animator hands = Level.player.interact.fpsHands;
        if (!hands.gameObject.activeInHierarchy || !hands.GetBool("PutDown")) return;
        hands.ResetTrigger("PutDown");
        hands.GetComponent<CAnimEventReceiver>().AutoDrop();
    }

    /// <summary>A click on a button: the point passes its raycast filters before its onClick runs.</summary>
    private static void Click(string name, Vector2? at)
    {
        GameObject target = GameObject.Find(name);
        Button button = target ? target.GetComponent<Button>() : null;
        if (button == null)
        {
            Console.WriteLine("no button " + name + " on screen");
            return;
        }
        Vector2 point = at ?? (Vector2)target.transform.position;
        if (target.GetComponents<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(point, null)))
            button.onClick.Invoke();
        else
            Console.WriteLine("click on " + name + " refused");
    }

    /// <summary>An angle from 0..360 as -180..180.</summary>
    public static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    public static string State()
    {
        CI_Manager manager = CI_Manager.Instance;
        Transform rig = manager.charCam.transform;
        CharacterInteraction interaction = Level.player.interact;
        GameObject coworker = Level.coworker.gameObject;
        string chase = !coworker.activeSelf ? "off" : Level.coworker.siren.isPlaying ? "chase" : "idle";
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} char={1} cam={2} yaw={3:F1} pitch={4:F1} item={5} hands={6} prompt=\"{7}\" glyph={8} subtitle=\"{9}\" " +
            "paused={10} menu={11} cursor={12}/{13} charcoal={14} screen={15} coworker={16} {17:F2} maggots={18:F2}/{19:F2} room={20:F2}",
            Time.time, manager.activeCharacter.name, rig.position, Signed(rig.eulerAngles.y), Signed(rig.eulerAngles.x),
            interaction.item ? interaction.item.name : "none", interaction.fpsHands.GetInteger("ItemType"),
            Level.promptText.gameObject.activeInHierarchy ? Level.promptText.text : "", Level.glyph.sprite ? Level.glyph.sprite.name : "none",
            SubtitleDisplay.Instance.subtitleText.text.Trim().Replace("\r\n", " / "), manager.pauseManager.paused, manager.inMenu,
            Cursor.lockState, Cursor.visible ? "visible" : "hidden", Level.charcoal.step,
            Graphics.screenMaterial ? Graphics.screenMaterial.shader.name : "none", chase,
            (coworker.transform.position - Level.player.transform.position).magnitude,
            Level.maggots.muffled.volume, Level.maggots.loud.volume, Level.roomTone.volume);
    }
}
