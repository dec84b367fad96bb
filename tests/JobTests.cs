/*
 * Drives the example level through scripted input and checks its movement, audio, rendering, menus
 * and character switching, one test per feature. Each test passes Run strings to the LevelTest
 * base class. It then reads scene state straight from components, or searches the text Run returns
 * for logged sound and UI lines. Assertions within a test depend on the state left by earlier Run
 * calls, so reordering steps changes the expected values. Several expected numbers fit steps of
 * 0.02 seconds, as traced at each test.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ixronor.VAO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>One test a job of JOBS.md, each through the example level.</summary>
public class JobTests : LevelTest
{
    /// <summary>
    /// Standing camera height is 1.55 and crouching lowers it to 1.1. The first check only asks for
    /// the camera to be above 1.56 after 0.3 s of walking. Camera z must match the body to three
    /// decimals, so the camera tracks the body along the walk axis. The final 4-second wait lets
    /// the jump settle back to floor height 0.
    /// </summary>
    [Fact]
    public void Walk_crouch_and_jump_move_the_player_and_the_camera_follows()
    {
        Transform body = Level.player.transform;
        Run("0.3 MoveZ=1");
        Assert.True(Cam.position.y > 1.56f);
        Run("1 MoveZ=1", "1");
        Assert.True(body.position.z > 4);
        Assert.Equal(body.position.z, Cam.position.z, 3);
        Assert.Equal(1.55f, Cam.position.y, 2);
        Run("1 Crouch");
        Assert.Equal(1.1f, Cam.position.y, 2);
        Run("1", "0.1 Jump");
        Assert.True(body.position.y > 0.5f);
        Run("4");
        Assert.Equal(0, body.position.y, 3);
    }

    /// <summary>
    /// Each Run's returned text must hold the step sound for the floor crossed in that span: wood
    /// first, the grate after further walking, stone on the way back. The regex pulls volume and
    /// pitch from every logged step line of all three spans, and each value must lie within 0.7 to
    /// 0.9 and 0.9 to 1.1.
    /// </summary>
    [Fact]
    public void Footsteps_follow_the_floor_under_the_player()
    {
        string wood = Run("0.1", "1 MoveZ=1");
        string grate = Run("3 MoveZ=1");
        string stone = Run("5.5 MoveZ=-1");
        Assert.Contains("StepsWood: step_wood_", wood);
        Assert.DoesNotContain("step_metalthin", wood);
        Assert.Contains("StepsMetalThin: step_metalthin_", grate);
        Assert.Contains("StepsStone: step_stone_", stone);
        foreach (Match m in Regex.Matches(wood + grate + stone, @"Steps\w+: \S+ volume (\S+) pitch (\S+)"))
        {
            Assert.InRange(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0.7f, 0.9f);
            Assert.InRange(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 0.9f, 1.1f);
        }
    }

    /// <summary>
    /// The expected angles fit 0.02-second steps, each turning by input times the saved
    /// sensitivity. 0.2 s is 10 steps, so yaw is 10 × 2 × 0.5 = 10, and pitch is 10 × 1 × 0.5 = 5
    /// with its sign flipped. Two seconds of LookY=-10 would pass 80 many times over, so reading
    /// exactly 80 proves the clamp.
    /// </summary>
    [Fact]
    public void Look_turns_by_the_saved_sensitivity_and_pitch_stays_clamped()
    {
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("LookSens"));
        Run("0.2 LookX=2 LookY=1");
        Assert.Equal(10, Yaw, 2);
        Assert.Equal(-5, Pitch, 2);
        Run("2 LookY=-10");
        Assert.Equal(80, Pitch, 2);
    }

    /// <summary>
    /// At sensitivity 0.5, 0.9 s of LookX=4 turns 45 × 4 × 0.5 = 90 degrees toward the meat, and
    /// LookX=-4 turns back. That is why the prompt appears and then hides. A held item is
    /// deactivated in the world.
    /// </summary>
    [Fact]
    public void Interact_shows_prompts_picks_up_and_uses_the_key_item()
    {
        CharacterInteraction hands = Level.player.interact;
        Run("0.9 LookX=4");
        Assert.True(PromptShown);
        Assert.Equal("Pick up the meat", Level.promptText.text);
        Assert.Equal("Key E", Level.glyph.sprite.name);
        Run("0.9 LookX=-4");
        Assert.False(PromptShown);
        Run("0.9 LookX=4", "0.1 Interact");
        HeldItem meat = hands.item;
        Assert.Equal("Meat", meat.name);
        Assert.False(meat.gameObject.activeSelf);
        // Another item picked up drops the meat, which shows again with activateOnDrop.
        meat.activateOnDrop = true;
        GameObject bone = Level.Interactable("Bone", new Vector3(2.5f, 1.4f, 0));
        bone.AddComponent<HeldItem>();
        Run("0.02", "0.1 Interact", "0.02");
        Assert.Equal("Bone", hands.item.name);
        Assert.True(meat.gameObject.activeSelf);
        Run("0.1 Interact");
        Assert.Same(meat, hands.item);
        Assert.False(bone.activeSelf);
        Assert.Equal(0, hands.fpsHands.GetInteger("ItemType"));
        Assert.True(hands.itemModels[0].activeSelf);
        // Clearing PickUp and then toggling the hands object shows that enabling the hands while
        // an item is held raises PickUp again.
        hands.fpsHands.ResetTrigger("PickUp");
        hands.fpsHands.gameObject.SetActive(false);
        hands.fpsHands.gameObject.SetActive(true);
        Assert.True(hands.fpsHands.GetBool("PickUp"));
        // Turning back and interacting with the grinder uses up the meat, so the hands empty,
        // ItemType returns to -1 and the meat model hides.
        Assert.Contains("Grinder: slice_meat", Run("0.5 LookX=-4", "0.1 Interact"));
        Assert.Null(hands.item);
        Assert.Equal(-1, hands.fpsHands.GetInteger("ItemType"));
        Assert.False(hands.itemModels[0].activeSelf);
    }

    /// <summary>
    /// Sprites follow whichever device gave input last: the pad before any input, keyboard and
    /// mouse after MoveZ, and the pad again after a pad-prefixed LookX. An axis, an action with no
    /// glyph on the active device, an empty name and an unknown name each give null.
    /// </summary>
    [Fact]
    public void Glyphs_follow_the_device_used_last()
    {
        Assert.Equal("Pad South", Input.LookupSprite("Interact").name);
        Run("0.1 MoveZ=0.5");
        Assert.Equal("Key E", Input.LookupSprite("Interact").name);
        Assert.Equal("Mouse Right", Input.LookupSprite("UIOpen").name);
        Assert.Null(Input.LookupSprite("LookX"));
        Run("0.1 pad:LookX=0.1");
        Assert.Equal("Pad South", Input.LookupSprite("Interact").name);
        Assert.Null(Input.LookupSprite("Jump"));
        Assert.Null(Input.LookupSprite(""));
        Assert.Null(Input.LookupSprite("Fly"));
    }

    /// <summary>
    /// With ReceiveInput false, movement, look and Interact read as idle in the same step. UIOpen
    /// still registers as pressed and counts for GetAnyButtonDown, and Interact still reports its
    /// release one step later. A 0.2 s press counts as a tap and a 0.3 s one does not, so the tap
    /// limit lies between them.
    /// </summary>
    [Fact]
    public void Input_off_reads_nothing_but_UIOpen_presses_and_releases()
    {
        Input.ReceiveInput = false;
        Run("0.02 MoveZ=1 LookX=1 Interact UIOpen");
        Assert.Equal(Vector3.zero, Input.MoveVector());
        Assert.Equal(Vector2.zero, Input.LookVector());
        Assert.False(Input.GetButton("Interact"));
        Assert.False(Input.GetButtonDown("Interact"));
        Assert.True(Input.GetButtonDown("UIOpen"));
        Assert.True(Input.GetAnyButtonDown());
        Run("0.02");
        Assert.True(Input.GetButtonUp("Interact"));
        Assert.False(Input.GetAnyButtonDown());
        Input.ReceiveInput = true;
        Run("0.2 Jump", "0.02");
        Assert.True(Input.GetButtonTap("Jump"));
        Run("0.3 Jump", "0.02");
        Assert.False(Input.GetButtonTap("Jump"));
    }

    /// <summary>
    /// The first Run happens before Program.Start, and its log shows the level running outside the
    /// menu with the cursor locked and hidden. After Program.Start, Pause has no effect while in
    /// the menu, and the cursor is free and visible. A click on Play at the given point is logged
    /// as refused, Help logs opening its page, and Quit sets Application.isQuitting.
    /// </summary>
    [Fact]
    public void Main_menu_frees_the_cursor_until_Play_and_its_buttons_work()
    {
        Assert.Contains("menu=False cursor=Locked/hidden", Run("click Play"));
        Program.Start();
        string menu = Run("0.1 Pause", "click Play 250 200", "click Help");
        Assert.False(Manager.pauseManager.paused);
        Assert.True(Manager.inMenu);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.Contains("click on Play refused", menu);
        Assert.Contains("open https://social.example/exampleartist", menu);
        Run("click Quit");
        Assert.True(Application.isQuitting);
    }

    /// <summary>
    /// While paused, Time.time does not move during a second of input, timeScale is 0 and audio is
    /// paused. The slider holds the square root of the sensitivity: it opens at sqrt(0.5) ≈ 0.7071,
    /// and sliding to 0.9 saves 0.9² = 0.81. After Resume, 0.2 s of LookX=1 turns 10 × 1 × 0.81 =
    /// 8.1 degrees, which shows the new value is in use.
    /// </summary>
    [Fact]
    public void Pause_stops_time_and_sound_and_resume_applies_the_saved_sensitivity()
    {
        PauseManager pause = Manager.pauseManager;
        Run("0.1", "click Play", "0.1 Pause");
        float time = Time.time;
        Run("1 MoveZ=1");
        Assert.Equal(time, Time.time);
        Assert.True(pause.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.True(pause.pauseCanvas.activeSelf && pause.main.activeSelf);
        Assert.False(pause.options.activeSelf);
        Assert.Same(pause.firstSelected, pause.system.currentSelectedGameObject);
        Assert.Equal(Mathf.Sqrt(0.5f), Level.slider.value, 4);
        Assert.Equal(0.5f, float.Parse(pause.field.text), 4);
        Run("slide 0.9");
        Assert.Equal(0.81f, PlayerPrefs.GetFloat("LookSens"), 4);
        Run("click Resume", "0.2 LookX=1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Equal(8.1f, Yaw, 2);
        Run("0.1 Pause", "click PauseQuit");
        Assert.True(Application.isQuitting);
    }

    /// <summary>
    /// The meat is picked up and fed to the grinder. The active character changes between 0.9 and
    /// 1.0 s after that last Interact, and the camera then sits at the butcher's head with the
    /// first-person face material. A request from a character that is not active changes nothing,
    /// and so does a request to switch to the already active one. After 3 s, control returns to the
    /// player with the normal face and yaw 0.
    /// </summary>
    [Fact]
    public void Switching_hands_the_camera_to_the_new_character_after_the_delay()
    {
        CI_FPAnim butcher = Level.butcher;
        Run("0.9 LookX=4", "0.1 Interact", "0.5 LookX=-4", "0.1 Interact", "0.9");
        Assert.Same(Level.player, Manager.activeCharacter);
        Run("0.1");
        Assert.Same(butcher, Manager.activeCharacter);
        Assert.Equal(butcher.headPose.position, Cam.position);
        Assert.Equal("ButcherFaceFirstPerson", butcher.face.material.name);
        Level.player.RequestCharacterSwitch(Level.coworker.tunnel);
        butcher.RequestCharacterSwitch(butcher);
        Assert.Same(butcher, Manager.activeCharacter);
        Run("3");
        Assert.Same(Level.player, Manager.activeCharacter);
        Assert.Equal("ButcherFace", butcher.face.material.name);
        Assert.Equal(0, Yaw, 2);
        // A locked look at the top of the scene keeps its heading.
        GameObject booth = Level.Make("Booth", Vector3.zero);
        GameObject boothView = Level.Make("BoothView", Vector3.zero, booth);
        booth.transform.rotation = Quaternion.Euler(0, 90, 0);
        booth.AddComponent<CharacterLook>().vertLook = boothView.transform;
        // The booth is turned 90 degrees about y, so one step after the switch the reported yaw
        // reads 90.
        Level.player.RequestCharacterSwitch(booth.AddComponent<CI_LockedLook>());
        Run("0.02");
        Assert.Equal(90, Yaw, 2);
    }

    /// <summary>
    /// The intercom voice and its first subtitle start within the first second. Between lines the
    /// text empties while the background stays on. After the second line, both the text and the
    /// background clear, and door_close is logged only in the 0.5 s that follow, not within the 1.2
    /// s before.
    /// </summary>
    [Fact]
    public void Dialogue_plays_with_its_subtitles_and_finishes()
    {
        SubtitleDisplay display = SubtitleDisplay.Instance;
        Assert.Contains("Intercom: intro_voice", Run("1"));
        Assert.StartsWith("Morning.", display.subtitleText.text);
        Run("1.5");
        Assert.Equal("", display.subtitleText.text);
        Assert.True(display.bg.enabled);
        Run("1.5");
        Assert.StartsWith("Feed it", display.subtitleText.text);
        Assert.DoesNotContain("door_close", Run("1.2"));
        Assert.Equal("", display.subtitleText.text);
        Assert.False(display.bg.enabled);
        Assert.Contains("Door: door_close", Run("0.5"));
    }

    /// <summary>
    /// An interaction 90 degrees to the left starts the siren. The loop then runs at most 300 steps
    /// of 0.02 s, six seconds in all, and stops once the catch deactivates the coworker. During the
    /// chase the agent speed must take exactly the values 2 and 5. At some step, its noise must be
    /// audible while paper strength is above, and jitter below, their starting values.
    /// </summary>
    [Fact]
    public void The_coworker_chases_once_it_sees_the_player_and_catches_into_the_tunnel()
    {
        CoworkerMonster coworker = Level.coworker;
        float jitter = Level.charcoal.jitterRate, paper = Level.charcoal.paperStrength;
        Assert.Contains("Siren: siren", Run("0.9 LookX=-4", "0.1 Interact", "0.1"));
        var speeds = new HashSet<float>();
        bool closingIn = false;
        for (int i = 0; i < 300 && coworker.gameObject.activeSelf; i++)
        {
            Run("0.02");
            speeds.Add(coworker.nav.speed);
            closingIn |= coworker.noise.volume > 0 && Level.charcoal.paperStrength > paper && Level.charcoal.jitterRate < jitter;
        }
        Assert.Equal(new HashSet<float> { 2, 5 }, speeds);
        Assert.True(closingIn);
        Assert.Same(coworker.tunnel, Manager.activeCharacter);
        Assert.False(coworker.gameObject.activeSelf);
        Assert.Equal(0, coworker.noise.volume);
        Assert.Equal(paper, Level.charcoal.paperStrength);
        Assert.Equal(jitter, Level.charcoal.jitterRate);
        // After the catch those effects reset and the tunnel is active. Its camera stays put, yet
        // 0.5 s of LookX=4 still turns yaw to 25 × 4 × 0.5 = 50.
        Vector3 at = Cam.position;
        Run("0.5 LookX=4");
        Assert.Equal(at, Cam.position);
        Assert.Equal(50, Yaw, 2);
    }

    /// <summary>
    /// For the first 1.5 s the step stays 0 while the mask colours turn white and the sphere is
    /// still in place. By 5.3 s, step 1 has begun with a small x cutoff and the sphere has moved to
    /// y -20. The loop records the screen shader at every step up to 9. Each of steps 1 to 9 must
    /// be seen, and for steps 2 to 7 the pass must carry the current step and cutoff.
    /// </summary>
    [Fact]
    public void Charcoal_runs_the_mask_demo_then_each_step_with_its_pass()
    {
        Charcoal_StepByStep fx = Level.charcoal;
        Material mask = fx.charcoalSphere.GetComponent<MeshRenderer>().material;
        Run("0.5");
        Assert.Equal(0, fx.step);
        Assert.Equal(Color.white, mask.GetColor("_MaskDark"));
        Assert.NotEqual(new Vector3(0, -20, 0), fx.charcoalSphere.position);
        Run("1");
        Assert.Equal(Color.white, mask.GetColor("_MaskMid"));
        Run("3.8");
        Assert.Equal(1, fx.step);
        Assert.InRange(fx.xCutoff, 0.001f, 0.1f);
        Assert.Equal(new Vector3(0, -20, 0), fx.charcoalSphere.position);
        Run("1");
        Assert.NotEqual(0, fx.transform.localEulerAngles.y);
        var passes = new Dictionary<int, string>();
        while (fx.step < 9)
        {
            Run("0.1");
            Material pass = Graphics.screenMaterial;
            passes[fx.step] = pass.shader.name;
            if (fx.step > 1 && fx.step < 8)
            {
                Assert.Equal(fx.step, pass.GetInt("_Step"));
                Assert.Equal(fx.xCutoff, pass.GetFloat("_XCutoff"));
            }
        }
        // Once step 9 is reached, the final image effect's strength must equal paperStrength.
        Assert.Equal(fx.paperStrength, Graphics.screenMaterial.GetFloat("_Strength"));
        Assert.Equal(Enumerable.Range(1, 9), passes.Keys.OrderBy(k => k));
        Assert.Equal("Hidden/CharcoalStepOne", passes[1]);
        Assert.Equal("Hidden/CharcoalStepTwo", passes[4]);
        Assert.Equal("Hidden/CharcoalStepThree", passes[7]);
        Assert.Equal("Hidden/CharcoalStepFour", passes[8]);
        Assert.Equal("Hidden/CharcoalImageEffect", passes[9]);
    }

    /// <summary>
    /// The camera carries a VAO effect, yet six seconds in the screen still shows the charcoal
    /// step-one pass, so the effect hands the image on rather than replacing it.
    /// </summary>
    [Fact]
    public void VAO_hands_the_charcoal_image_on_to_the_screen()
    {
        Assert.NotNull(Find<VAOEffect>("Camera"));
        Run("6");
        Assert.Equal("Hidden/CharcoalStepOne", Graphics.screenMaterial.shader.name);
    }

    /// <summary>
    /// The volume is 0.4 at the start, 0 after 3.6 s of walking forward out of the area, and 0.4
    /// again after 4.4 s of walking back.
    /// </summary>
    [Fact]
    public void Room_tone_plays_inside_its_area_only()
    {
        Run("0.1");
        Assert.Equal(0.4f, Level.roomTone.volume, 3);
        Run("3.6 MoveZ=1");
        Assert.Equal(0, Level.roomTone.volume);
        Run("4.4 MoveZ=-1");
        Assert.Equal(0.4f, Level.roomTone.volume, 3);
    }

    /// <summary>
    /// Feeding meat to the grinder starts the maggot particles. Right after it, both sounds are
    /// mid-fade: loud is below 0.8, muffled is below 0.5, and neither is silent. Half a second
    /// later loud has reached 0.8 and muffled 0. After 4 more seconds, an interaction 90 degrees to
    /// the left logs the door both closing and opening.
    /// </summary>
    [Fact]
    public void Door_slicing_and_maggots_play_their_sounds()
    {
        MaggotFX maggots = Level.maggots;
        Assert.Contains("Grinder: slice_meat", Run("0.9 LookX=4", "0.1 Interact", "0.5 LookX=-4", "0.1 Interact"));
        Assert.True(maggots.maggotSystem.isPlaying);
        Assert.InRange(maggots.loud.volume, 0.01f, 0.79f);
        Assert.InRange(maggots.muffled.volume, 0.01f, 0.49f);
        Run("0.5");
        Assert.Equal(0.8f, maggots.loud.volume, 3);
        Assert.Equal(0, maggots.muffled.volume, 3);
        string door = Run("4", "0.9 LookX=-4", "0.1 Interact");
        Assert.Contains("Door: door_close", door);
        Assert.Contains("Door: door_open", door);
    }

    /// <summary>
    /// Walking back, waiting and walking forward must log both the water trigger's entry and exit
    /// messages. The sign must stay upright and face away from the billboard camera in the
    /// horizontal plane, within 1 degree.
    /// </summary>
    [Fact]
    public void Scene_props_come_alive()
    {
        string water = Run("0.7 MoveZ=-1", "0.5", "0.5 MoveZ=1");
        Assert.Contains("Entered.", water);
        Assert.Contains("Exited.", water);
        Transform sign = GameObject.Find("Sign").transform;
        Vector3 away = sign.position - billboard.cam.position;
        away.y = 0;
        Assert.Equal(0, sign.eulerAngles.x, 3);
        Assert.True(Vector3.Angle(sign.forward, away) < 1);
        // Each prop animator gets randomized parameters, checked here only by range: sausage
        // offset 0 to 1 and speed 0.85 to 1.15.
        Animator sausage = Find<Animator>("Sausage");
        Assert.InRange(sausage.GetFloat("Offset"), 0, 1);
        Assert.InRange(sausage.GetFloat("Speed"), 0.85f, 1.15f);
        Vector3 splash = GameObject.Find("Splash").transform.position;
        Assert.Equal(0, splash.y, 3);
        Assert.InRange(splash.z, 7.15f, 7.16f);
        Animator pig = Find<Animator>("Pig");
        // The list starts at 0, so the first gap is timed from the start, and every gap must fall
        // between 4 and 10.05 s. Resetting the trigger after each read keeps one action from being
        // counted twice.
        var actions = new List<float> { 0 };
        while (Time.time < 30)
        {
            Run("0.02");
            if (!pig.GetBool("Action")) continue;
            actions.Add(Time.time);
            pig.ResetTrigger("Action");
            Assert.InRange(pig.GetInteger("ActionType"), 0, 3);
        }
        Assert.True(actions.Count > 3);
        for (int i = 1; i < actions.Count; i++) Assert.InRange(actions[i] - actions[i - 1], 4, 10.05f);
        // After the EventSystem is destroyed and an EventSystemChecker is added, an EventSystem
        // must exist whose StandaloneInputModule has forceModuleActive set.
        Object.Destroy(Object.FindObjectOfType<EventSystem>().gameObject);
        Run("0.02");
        new GameObject("Checker").AddComponent<EventSystemChecker>();
        Assert.True(Object.FindObjectOfType<EventSystem>().GetComponent<StandaloneInputModule>().forceModuleActive);
    }

    /// <summary>
    /// After reset, the old CI_Manager compares equal to null, as a destroyed Unity object does.
    /// The new manager starts in the menu, with the player back at z 0. SubtitleDisplay.Instance
    /// points at a new live object at once. billboard.cam is only refreshed after one more step, to
    /// the new MainCamera-tagged transform.
    /// </summary>
    [Fact]
    public void Reset_reloads_the_level_and_the_singletons_point_at_the_new_objects()
    {
        Run("0.1", "click Play", "1.2 MoveZ=1");
        CI_Manager manager = Manager;
        SubtitleDisplay subtitles = SubtitleDisplay.Instance;
        Transform cam = billboard.cam;
        Run("0.1 reset");
        Assert.True(manager == null);
        Assert.NotSame(manager, Manager);
        Assert.True(Manager.inMenu);
        Assert.Equal(0, Level.player.transform.position.z, 3);
        Assert.NotSame(subtitles, SubtitleDisplay.Instance);
        Assert.True(SubtitleDisplay.Instance);
        Run("0.1");
        Assert.NotSame(cam, billboard.cam);
        Assert.Same(GameObject.FindGameObjectWithTag("MainCamera").transform, billboard.cam);
    }

    /// <summary>
    /// Each flip negates one component and keeps the other two.
    /// </summary>
    [Fact]
    public void Vectors_flip_one_component()
    {
        var v = new Vector3(1, 2, 3);
        Assert.Equal(new Vector3(-1, 2, 3), v.FlipX());
        Assert.Equal(new Vector3(1, -2, 3), v.FlipY());
        Assert.Equal(new Vector3(1, 2, -3), v.FlipZ());
    }
}
