using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh load of the example level and drives it with Program's lines.</summary>
public abstract class LevelTest
{
    protected LevelTest()
    {
        Program.Start();
        // The saved sensitivity starts unset; the game's shared copy is reloaded from it.
        CharacterLook.UpdateSens();
    }

    protected static CI_Manager Manager => CI_Manager.Instance;
    protected static CharacterInput Input => CI_Manager.Instance.input;
    protected static Transform Cam => CI_Manager.Instance.charCam.transform;

    /// <summary>Runs the lines and returns what they printed, state lines included.</summary>
    protected static string Run(params string[] lines) => Capture(() =>
    {
        foreach (string line in lines) Console.WriteLine(Program.Run(line));
    });

    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static float Yaw => Program.Signed(Cam.eulerAngles.y);
    protected static float Pitch => Program.Signed(Cam.eulerAngles.x);
    protected static bool PromptShown => Level.promptText.gameObject.activeInHierarchy;

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
