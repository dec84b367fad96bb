// The example level "Factory": the game's own classes, created and wired as the scene's saved data
// would wire them. It only creates objects, adds components and sets their fields.
using System.Collections.Generic;
using System.Reflection;
using Ixronor.VAO;
using LuxWater;
using Rewired;
using Rewired.Data.Mapping;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the "Factory" scene in code and keeps handles to the objects the host reads; each load
/// overwrites the static fields, so old handles point at objects from an earlier load.
/// </summary>
public static class Level
{
    /// <summary>
    /// Each value is used both as a GameObject.layer number and, shifted as 1 &lt;&lt; n, as a
    /// LayerMask bit: Ground 8 gives mask 256, PlayerLayer 9 gives 512 and Interact 10 gives 1024.
    /// </summary>
    public const int Ground = 8, PlayerLayer = 9, Interact = 10;
    /// <summary>
    /// SetUpInput gives this same Guid to the gamepad's ControllerTemplate and to the glyph table's
    /// template map, so the two always agree when it changes.
    /// </summary>
    private static readonly System.Guid padTemplate = new System.Guid("7a1c35c4-2e1b-4d43-9f00-3c3b5d8e4a10");

    // What the host reads and drives; set anew at every load.
    public static CI_FPS player;
    public static CI_FPAnim butcher;
    public static Charcoal_StepByStep charcoal;
    public static CoworkerMonster coworker;
    public static MaggotFX maggots;
    public static AudioSource roomTone;
    public static Slider slider;
    public static TextMeshProUGUI promptText;
    public static Image glyph;
    /// <summary>
    /// This is the Play button's Image, the one that carries the half-transparent striped sprite
    /// built in Build.
    /// </summary>
    public static Image playButton;

    /// <summary>
    /// Program.Start calls this before SceneManager.LoadScene("Factory"), so Build is registered
    /// under that name by the time the load asks for it.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Factory", Build);
    }

    /// <summary>
    /// The sections run in a fixed order because later ones use earlier objects. Input comes first
    /// because CharacterInput takes its glyph lookup. The coworker needs the player, tunnel and
    /// charcoal effect, and the grinder's listeners call the butcher, the maggots and the cutscene
    /// switch. Moving a section above what it uses would hand it null references.
    /// </summary>
    private static void Build()
    {
        UIGlyphLookup lookup = SetUpInput();

        // The three slabs touch end to end, each 20 wide and 1 deep with its top at y 0. The floor
        // spans z -1..15, the poolside z -5..-1 and the grate z 15..25. The floor's "Wood" and the
        // grate's "MetalThin" tags are the same strings as two of the footstep sets built below;
        // the poolside stays Untagged.
        GameObject floor = Make("Floor", new Vector3(0, -0.5f, 7), tag: "Wood", layer: Ground);
        Box(floor, new Vector3(20, 1, 16));
        Box(Make("Poolside", new Vector3(0, -0.5f, -3), layer: Ground), new Vector3(20, 1, 4));
        GameObject grate = Make("Grate", new Vector3(0, -0.5f, 20), tag: "MetalThin", layer: Ground);
        Box(grate, new Vector3(20, 1, 10));

        // Camera rig: the rig takes the character's pose, the charcoal effect sways its child.
        GameObject rig = Make("CameraRig", Vector3.zero);
        CharacterCamera charCam = rig.AddComponent<CharacterCamera>();
        // The view is tagged MainCamera, the tag Camera.main looks up; the water volume below
        // finds the camera that way.
        GameObject view = Make("Camera", Vector3.zero, rig, "MainCamera");
        view.AddComponent<Camera>();
        view.AddComponent<AudioListener>();
        // The second camera starts disabled, so it does not render as a scene camera. It is handed
        // to Charcoal_StepByStep as its charcoalCamera.
        Camera charcoalCamera = Make("CharcoalCamera", Vector3.zero, view).AddComponent<Camera>();
        charcoalCamera.enabled = false;
        // The sphere sits 20 units below the origin, under every ground slab, whose bottoms are at
        // y -1.
        GameObject sphere = Make("CharcoalSphere", new Vector3(0, -20, 0));
        sphere.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Charcoal/SphereMask"));
        charcoal = view.AddComponent<Charcoal_StepByStep>();
        charcoal.charcoalCamera = charcoalCamera;
        charcoal.charcoalSphere = sphere.transform;
        charcoal.normalMap = new Texture2D(4, 4) { name = "PaperNormal" };
        charcoal.jitterRate = 0.5f;
        charcoal.paperStrength = 1;
        view.AddComponent<VAOEffect>();
        view.AddComponent<LuxWater_WaterVolumeListener>();

        // UI
        GameObject prompt = Make("Prompt", new Vector3(320, 60, 0));
        glyph = Make("Glyph", new Vector3(280, 60, 0), prompt).AddComponent<Image>();
        promptText = Make("PromptText", new Vector3(340, 60, 0), prompt).AddComponent<TextMeshProUGUI>();
        GameObject subtitles = Make("Subtitles", new Vector3(320, 20, 0));
        SubtitleDisplay display = subtitles.AddComponent<SubtitleDisplay>();
        display.subtitleText = subtitles.AddComponent<TextMeshProUGUI>();
        display.bg = subtitles.AddComponent<Image>();

        GameObject manager = Make("Manager", Vector3.zero);
        CharacterInput input = manager.AddComponent<CharacterInput>();
        input.ReceiveInput = true;
        // CharacterInput receives the glyph table built by SetUpInput, which is why input is set
        // up before anything else.
        input.lookup = lookup;
        CI_Manager ciManager = manager.AddComponent<CI_Manager>();
        ciManager.charCam = charCam;
        manager.AddComponent<EventSystemChecker>();
        // PauseManager gets this EventSystem as its system further down.
        EventSystem eventSystem = Make("EventSystem", Vector3.zero).AddComponent<EventSystem>();
        eventSystem.gameObject.AddComponent<StandaloneInputModule>();

        // Player: body, then camLoc -> Look (yaw) -> Head (pitch) -> Hands.
        GameObject body = Make("Player", Vector3.zero, tag: "Player", layer: PlayerLayer);
        body.AddComponent<Rigidbody>();
        // The centre is half the height, so the capsule runs from the body's origin at y 0 up to
        // 1.75.
        CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        capsule.height = 1.75f;
        capsule.center = new Vector3(0, 0.875f, 0);
        // The eye point is 1.55 up, 0.2 below the capsule's top. Make places in world space, and
        // the body is at the origin, so world and local agree here.
        GameObject camLoc = Make("CamLoc", new Vector3(0, 1.55f, 0), body);
        // camLoc is placed before its position is read, so Look and Head start at the same eye
        // point, (0, 1.55, 0).
        GameObject lookObject = Make("Look", camLoc.transform.position, camLoc);
        GameObject head = Make("Head", camLoc.transform.position, lookObject);
        CharacterLook look = lookObject.AddComponent<CharacterLook>();
        look.vertLook = head.transform;
        // maxYrot is not public, so it is written through Set's reflection.
        Set(look, "maxYrot", 80f);
        // The hands start inactive. The player's activate and deactivate listeners below switch
        // them on and off.
        GameObject hands = Make("Hands", head.transform.position, head, active: false);
        Animator handsAnim = hands.AddComponent<Animator>();
        // ItemType starts at -1 with nothing held; the host prints this integer as hands=. The
        // meat's itemType is 0.
        handsAnim.SetInteger("ItemType", -1);
        // MeatModel is the only entry of itemModels, at index 0, the same number as the meat's
        // itemType.
        GameObject meatModel = Make("MeatModel", head.transform.position, hands);

        // Each Steps call makes a child object with its own source and two clips, one set per
        // floor name.
        CharacterFootsteps footsteps = body.AddComponent<CharacterFootsteps>();
        footsteps.metalThin = Steps(body, "MetalThin");
        footsteps.metalThick = Steps(body, "MetalThick");
        footsteps.stone = Steps(body, "Stone");
        footsteps.liquid = Steps(body, "Liquid");
        footsteps.wood = Steps(body, "Wood");
        CharacterMovement movement = body.AddComponent<CharacterMovement>();
        Set(movement, "camLoc", camLoc.transform);
        // The mask is 256, so only Ground counts. The Room trigger on layer 2 and the Pool trigger
        // on layer 4 are left out.
        Set(movement, "groundLayers", (LayerMask)(1 << Ground));
        Set(movement, "footstep", footsteps);
        // The curve goes 0, then 1 at half way, then back to 0 at 1: one rise and fall per cycle.
        Set(movement, "headBob", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
        Set(movement, "bobRate", 0.5f);
        Set(movement, "crouchBobRate", 0.7f);
        CharacterInteraction interaction = body.AddComponent<CharacterInteraction>();
        // The gaze is the Head transform, the pitched child, so it follows both yaw and pitch.
        Set(interaction, "gaze", head.transform);
        // The meat, door and grinder lie 2.01, 2.01 and 2.27 from the starting eye point (0, 1.55,
        // 0), all under this 2.5.
        Set(interaction, "distance", 2.5f);
        Set(interaction, "fov", 30f);
        Set(interaction, "interactLayers", (LayerMask)(1 << Interact));
        // Ground (256) is given as the blocking mask, apart from the interact mask (1024) that the
        // interactables' layer matches.
        Set(interaction, "blockLayers", (LayerMask)(1 << Ground));
        Set(interaction, "lookDownCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        Set(interaction, "field", new CharacterInteraction.InteractField { prompt = promptText, glyph = glyph });
        interaction.fpsHands = handsAnim;
        interaction.itemModels = new[] { meatModel };
        // The host's hand-clip step calls AutoDrop on this receiver when the PutDown trigger is
        // set.
        hands.AddComponent<CAnimEventReceiver>().c = interaction;
        player = body.AddComponent<CI_FPS>();
        player.movement = movement;
        player.look = look;
        player.interact = interaction;
        player.onCharacterActivate.AddListener(() => hands.SetActive(true));
        player.onCharacterDeactivate.AddListener(() => hands.SetActive(false));
        // The manager's active character is set only after the player is fully wired.
        ciManager.activeCharacter = player;

        // The cutscene character and the two timed switches.
        GameObject butcherObject = Make("Butcher", new Vector3(5, 0, 4));
        // The body with the animator, head pose and face starts inactive under the butcher's root
        // object.
        GameObject butcherBody = Make("ButcherBody", new Vector3(5, 0, 4), butcherObject, active: false);
        butcher = butcherObject.AddComponent<CI_FPAnim>();
        butcher.anim = butcherBody.AddComponent<Animator>();
        butcher.headPose = Make("ButcherHead", new Vector3(5, 1.7f, 4), butcherBody).transform;
        butcher.face = Make("ButcherFace", new Vector3(5, 1.7f, 4.1f), butcherBody).AddComponent<MeshRenderer>();
        butcher.face.sharedMaterial = new Material(Shader.Find("Standard")) { name = "ButcherFace" };
        butcher.fpFace = new Material(Shader.Find("Standard")) { name = "ButcherFaceFirstPerson" };
        // The grinder moves the butcher here before the first switch.
        Transform mark = Make("ButcherMark", new Vector3(3, 0, 3)).transform;
        // toButcher (delay 1) goes from player to butcher and toPlayer (delay 3) goes back. The
        // grinder starts the first. The butcher's activation starts the second, and its
        // deactivation moves the player to PlayerMark at the origin.
        SwitchAfterTime toButcher = Make("CutsceneStart", Vector3.zero).AddComponent<SwitchAfterTime>();
        toButcher.delay = 1;
        toButcher.switchChar = player;
        toButcher.newChar = butcher;
        SwitchAfterTime toPlayer = Make("CutsceneEnd", Vector3.zero).AddComponent<SwitchAfterTime>();
        toPlayer.delay = 3;
        toPlayer.switchChar = butcher;
        toPlayer.newChar = player;
        butcher.onCharacterActivate.AddListener(toPlayer.Switch);
        Transform playerMark = Make("PlayerMark", Vector3.zero).transform;
        butcher.onCharacterDeactivate.AddListener(() => player.MoveToMark(playerMark));

        // Sounds and scene life.
        GameObject room = Make("Room", new Vector3(0, 2, 5), layer: 2);
        Box(room, new Vector3(20, 4, 20)).isTrigger = true;
        // The room tone loops, so Sound also makes it play on awake.
        roomTone = Sound(room, "roomtone", 0.4f, true);
        room.AddComponent<AudioReverbArea>();
        room.AddComponent<Ambiance>();
        GameObject bin = Make("Bin", new Vector3(5, 0.5f, 1));
        maggots = bin.AddComponent<MaggotFX>();
        maggots.muffled = Sound(Make("MaggotsMuffled", bin.transform.position, bin), "maggots_muffled", 0.5f, true);
        maggots.loud = Sound(Make("MaggotsLoud", bin.transform.position, bin), "maggots_loud", 0.8f, true);
        maggots.maggotSystem = Make("MaggotSpray", new Vector3(5, 1, 1), bin).AddComponent<ParticleSystem>();
        // Turning the spray's forward to world up makes the particles leave the bin upward.
        maggots.maggotSystem.transform.forward = Vector3.up;
        GameObject pig = Make("Pig", new Vector3(7, 0, 8));
        pig.AddComponent<PigIdles>().pigAnim = pig.AddComponent<Animator>();
        GameObject sausage = Make("Sausage", new Vector3(6, 1, 6));
        sausage.AddComponent<SausageWiggler>().anim = sausage.AddComponent<Animator>();
        Make("Sign", new Vector3(0, 2.5f, 10)).AddComponent<billboard>().freeRotation = new Vector3(0, 1, 0);
        GameObject hose = Make("Hose", new Vector3(-3, 2, 6));
        // A pitch of 60 degrees turns the hose's forward to about (0, -0.87, 0.5), downward. The
        // splash point is set straight below at (-3, 0, 6).
        hose.transform.rotation = Quaternion.Euler(60, 0, 0);
        WaterSplashPlacer placer = hose.AddComponent<WaterSplashPlacer>();
        placer.part = hose.AddComponent<ParticleSystem>();
        placer.part.Play();
        placer.splash = Make("Splash", new Vector3(-3, 0, 6)).transform;
        // Layer 4 is Unity's built-in Water layer. The 4 x 4 x 2 trigger covers x -2..2, y -1..3
        // and z -4..-2, inside the poolside area. LuxWater_WaterVolume compares Camera.main's
        // position with these bounds.
        GameObject pool = Make("Pool", new Vector3(0, 1, -3), layer: 4);
        Box(pool, new Vector3(4, 4, 2)).isTrigger = true;
        pool.AddComponent<LuxWater_WaterVolume>();

        // The coworker waits behind the door; the tunnel is where it takes you.
        GameObject tunnelObject = Make("Tunnel", new Vector3(0, 1.6f, 40));
        GameObject tunnelLook = Make("TunnelLook", tunnelObject.transform.position, tunnelObject);
        tunnelLook.AddComponent<CharacterLook>().vertLook = Make("TunnelView", tunnelObject.transform.position, tunnelLook).transform;
        CI_LockedLook tunnel = tunnelObject.AddComponent<CI_LockedLook>();
        // The coworker starts inactive; only the door's listener below switches it on.
        GameObject coworkerObject = Make("Coworker", new Vector3(-8, 0, 0), active: false);
        coworker = coworkerObject.AddComponent<CoworkerMonster>();
        coworker.nav = coworkerObject.AddComponent<NavMeshAgent>();
        coworker.nav.speed = 2;
        coworker.anim = Make("CoworkerBody", new Vector3(-8, 0, 0), coworkerObject).AddComponent<Animator>();
        // The centre is raised by half the 2-unit height, so the trigger covers y 0..2 of the
        // coworker.
        BoxCollider reach = Box(coworkerObject, new Vector3(1, 2, 1));
        reach.center = new Vector3(0, 1, 0);
        reach.isTrigger = true;
        // Noise is made looping at volume 0.
        coworker.noise = Sound(Make("Noise", new Vector3(-8, 1, 0), coworkerObject), "static", 0, true);
        // The siren is made with loop false, so Sound leaves playOnAwake off, and loop is only
        // switched on afterwards. It loops once started but does not start by itself; the host
        // prints "chase" while it plays.
        coworker.siren = Sound(Make("Siren", new Vector3(-8, 2, 0), coworkerObject), "siren", 1, false);
        coworker.siren.loop = true;
        // The mask is 256 | 512 = 768: ground and player.
        coworker.castLayers = (1 << Ground) | (1 << PlayerLayer);
        coworker.speedFast = 5;
        coworker.player = body.transform;
        coworker.chase = player;
        coworker.tunnel = tunnel;
        coworker.charcoalFX = charcoal;

        // Interactables in front of the start: meat on the right, grinder ahead right, door on the left.
        HeldItem meat = Interactable("Meat", new Vector3(2, 1.4f, 0)).AddComponent<HeldItem>();
        meat.pickupText = "Pick up the meat";
        meat.itemType = 0;
        // HeldItem's itemType 0 matches the ItemType numbering, where the hands start at -1.
        meat.dropOnInteract = true;
        GameObject doorObject = Interactable("Door", new Vector3(-2, 1.4f, 0));
        SimpleInteractable door = doorObject.AddComponent<SimpleInteractable>();
        door.promptText = "Open the door";
        DoorSounds doorSounds = doorObject.AddComponent<DoorSounds>();
        doorSounds.open = new AudioClip("door_open");
        doorSounds.close = new AudioClip("door_close");
        // The door has no keyItem, so SimpleInteractable fires onInteract on every use: the open
        // sound, then the coworker appears.
        door.onInteract.AddListener(doorSounds.Open);
        door.onInteract.AddListener(() => coworkerObject.SetActive(true));
        GameObject grinderObject = Interactable("Grinder", new Vector3(1.6f, 1.4f, 1.6f));
        SimpleInteractable grinder = grinderObject.AddComponent<SimpleInteractable>();
        // With meat as keyItem, SimpleInteractable.OnInteract fires only while the interaction's
        // item is that same HeldItem.
        grinder.keyItem = meat;
        grinder.promptText = "Feed the grinder";
        SplittingSounds splitting = grinderObject.AddComponent<SplittingSounds>();
        // This source gets no clip of its own; SplittingSounds holds the clips.
        splitting.source = Sound(grinderObject, null, 1, false);
        splitting.slices = new[] { new AudioClip("slice_bone"), new AudioClip("slice_meat") };
        // The listeners run in the order added: slice sound, maggot spray, maggot volume, butcher
        // to its mark, then the switch. So the butcher is placed before the switch starts.
        grinder.onInteract.AddListener(() => splitting.Slice(1));
        grinder.onInteract.AddListener(maggots.SprayMaggots);
        grinder.onInteract.AddListener(() => maggots.UpdateGoalVolume(1));
        grinder.onInteract.AddListener(() => butcher.MoveToMark(mark));
        grinder.onInteract.AddListener(toButcher.Switch);

        GameObject intercom = Make("Intercom", new Vector3(-3, 2.5f, 5));
        DialogueSource dialogue = intercom.AddComponent<DialogueSource>();
        dialogue.sources = new[] { intercom.GetComponent<AudioSource>() };
        dialogue.dialogue = new AudioClip("intro_voice") { length = 5 };
        dialogue.subtitles = Resources.Load<TextAsset>("intro");
        dialogue.playOnStart = true;
        // The dialogue length is 5.5, half a second longer than the 5-second clip.
        // onDialogueFinish closes the door.
        dialogue.dialogueLength = 5.5f;
        dialogue.onDialogueFinish.AddListener(doorSounds.Close);

        // Menus
        GameObject menu = Make("Menu", Vector3.zero);
        var playTexture = new Texture2D(8, 2) { name = "PlayButton" };
        // Each 8-pixel row has alpha 0 where i % 8 is 0..3 and 1 where it is 4..7. Both rows are
        // therefore transparent on the left half and opaque on the right: pixels 0-3 and 8-11 are
        // clear.
        for (int i = 0; i < playTexture.pixels.Length; i++) playTexture.pixels[i] = new Color(1, 1, 1, i % 8 < 4 ? 0 : 1);
        Button play = MenuButton("Play", new Vector3(320, 200, 0), menu, Sprite.Create(playTexture, new Rect(0, 0, 8, 2), new Vector2(0.5f, 0.5f)));
        playButton = play.GetComponent<Image>();
        // The host's click passes its point through every ICanvasRaycastFilter on the button's
        // object before invoking onClick, and this mask is one of them.
        play.gameObject.AddComponent<AlphaButtonClickMask>();
        // Play's onClick first leaves the menu through the manager, then hides the menu object.
        play.onClick.AddListener(ciManager.LeaveMenu);
        play.onClick.AddListener(() => menu.SetActive(false));
        MenuButton("Quit", new Vector3(320, 140, 0), menu).onClick.AddListener(ciManager.Quit);
        MenuButton("Help", new Vector3(320, 80, 0), menu).onClick.AddListener(ciManager.HelpUs);

        GameObject pauseCanvas = Make("PauseCanvas", Vector3.zero);
        GameObject main = Make("Main", Vector3.zero, pauseCanvas);
        GameObject options = Make("Options", Vector3.zero, pauseCanvas);
        // PauseMenu is a separate object. The canvas, its Main and Options groups and the controls
        // are all handed to it as fields.
        PauseManager pause = Make("PauseMenu", Vector3.zero).AddComponent<PauseManager>();
        Button resume = MenuButton("Resume", new Vector3(320, 200, 0), main);
        resume.onClick.AddListener(pause.Unpause);
        MenuButton("PauseQuit", new Vector3(320, 140, 0), main).onClick.AddListener(pause.Quit);
        // The slider shares Resume's position, but under Options instead of Main.
        slider = Make("Sensitivity", new Vector3(320, 200, 0), options).AddComponent<Slider>();
        slider.onValueChanged.AddListener(pause.UpdateLookSensitivity);
        pause.system = eventSystem;
        // Resume is the first selected control when the pause menu opens.
        pause.firstSelected = resume.gameObject;
        pause.pauseCanvas = pauseCanvas;
        pause.main = main;
        pause.options = options;
        pause.lookSensSlider = slider;
        pause.field = Make("SensitivityField", new Vector3(320, 140, 0), options).AddComponent<InputField>();
        ciManager.pauseManager = pause;

        Make("Reset", new Vector3(600, 340, 0)).AddComponent<ForcedReset>();
    }

    /// <summary>The Rewired Input Manager's set-up: actions, keyboard, mouse and one gamepad, and the glyphs.</summary>
    private static UIGlyphLookup SetUpInput()
    {
        // Reset empties the player and action lists, so a reload builds a fresh table. Action ids
        // are list positions, so MoveX gets 0 and UIOpen gets 8.
        ReInput.Reset();
        foreach (string action in new[] { "MoveX", "MoveZ", "LookX", "LookY", "Jump", "Crouch", "Interact", "Pause", "UIOpen" })
            ReInput.mapping.AddAction(action);
        // GetPlayer(0) creates player 0 if it is missing.
        ControllerHelper controllers = ReInput.players.GetPlayer(0).controllers;
        Bind(controllers.Keyboard, "Interact", "E", KeyCode.E);
        Bind(controllers.Keyboard, "Jump", "Space", KeyCode.Space);
        Bind(controllers.Keyboard, "Crouch", "C", KeyCode.C);
        Bind(controllers.Keyboard, "Pause", "Escape", KeyCode.Escape);
        // Mouse bindings pass no key, so their keyCode stays KeyCode.None.
        Bind(controllers.Mouse, "LookX", "Mouse Horizontal");
        Bind(controllers.Mouse, "LookY", "Mouse Vertical");
        Bind(controllers.Mouse, "UIOpen", "Right Mouse Button");
        var pad = new Joystick { name = "Gamepad" };
        // The pad's Interact binding gets element id 6. The template maps 6 to 4, and the glyph
        // table's pad entry under the same Guid has element id 4. That chain leads from the pad
        // button to the "Pad South" sprite.
        Bind(pad, "Interact", "Button 0").elementIdentifierId = 6;
        var template = new ControllerTemplate { typeGuid = padTemplate };
        template.elementMap[6] = 4;
        pad.Templates.Add(template);
        controllers.Joysticks.Add(pad);

        UIGlyphLookup lookup = ScriptableObject.CreateInstance<UIGlyphLookup>();
        // Only E has a keyboard glyph. The three mouse glyphs are kept in list order: left, right,
        // middle.
        lookup.keyGlyphs = new List<KeyboardGlyph> { new KeyboardGlyph { glyph = Glyph("Key E"), keyCode = KeyCode.E } };
        lookup.mouseGlyphs = new List<UIGlyph>
        {
            new UIGlyph { glyph = Glyph("Mouse Left") },
            new UIGlyph { glyph = Glyph("Mouse Right") },
            new UIGlyph { glyph = Glyph("Mouse Middle") }
        };
        lookup.templateMaps.Add(new TemplateGlyphMap
        {
            template = new HardwareControllerTemplateMap { Guid = padTemplate },
            glyphs = new List<UIGlyph> { new UIGlyph { glyph = Glyph("Pad South"), elementIdentifierID = 4, name = "Action Bottom Row 1" } }
        });
        return lookup;
    }

    /// <summary>
    /// GetAction gives null for a name that was never added, and reading .id then throws. Every
    /// action passed here must be one of the nine added in SetUpInput.
    /// </summary>
    private static ActionElementMap Bind(Controller controller, string action, string element, KeyCode key = KeyCode.None)
    {
        var map = new ActionElementMap { actionId = ReInput.mapping.GetAction(action).id, elementIdentifierName = element, keyCode = key };
        controller.maps.Add(map);
        return map;
    }

    /// <summary>
    /// The texture and the sprite carry the same name. The host prints the glyph's sprite name, so
    /// this name is what shows as glyph=.
    /// </summary>
    private static Sprite Glyph(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// The parent is set before the position, and position is world space, so a child lands at the
    /// given world point whatever its parent's position. SetActive runs last, after tag and layer
    /// are set.
    /// </summary>
    public static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", int layer = 0, bool active = true)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.position = position;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each interactable gets the "Interactable" tag, the Interact layer (mask 1024) and a 0.4-unit
    /// box collider.
    /// </summary>
    public static GameObject Interactable(string name, Vector3 position)
    {
        GameObject g = Make(name, position, tag: "Interactable", layer: Interact);
        Box(g, new Vector3(0.4f, 0.4f, 0.4f));
        return g;
    }

    /// <summary>
    /// The collider is returned so callers can set isTrigger or center.
    /// </summary>
    public static BoxCollider Box(GameObject g, Vector3 size)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// A null clip name leaves the source without a clip. playOnAwake follows loop, so looping
    /// sounds start by themselves and one-shots wait to be played.
    /// </summary>
    private static AudioSource Sound(GameObject g, string clip, float volume, bool loop)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = clip == null ? null : new AudioClip(clip);
        source.volume = volume;
        source.loop = loop;
        source.playOnAwake = loop;
        return source;
    }

    private static MultiAudioSource Steps(GameObject body, string floor)
    {
        // Each set is a child at the body's position, named "Steps" plus the floor, for example
        // "StepsWood".
        GameObject g = Make("Steps" + floor, body.transform.position, body);
        MultiAudioSource steps = g.AddComponent<MultiAudioSource>();
        Set(steps, "source", Sound(g, null, 0.8f, false));
        // The floor name is lowercased in the clip names: "MetalThin" gives "step_metalthin_1" and
        // "step_metalthin_2".
        steps.clips = new[] { new AudioClip("step_" + floor.ToLowerInvariant() + "_1"), new AudioClip("step_" + floor.ToLowerInvariant() + "_2") };
        steps.pitchRange = 0.1f;
        steps.volumeRange = 0.1f;
        return steps;
    }

    private static Button MenuButton(string name, Vector3 position, GameObject parent, Sprite sprite = null)
    {
        // The Image is added before the Button and is given the sprite, or none when the sprite is
        // null.
        GameObject g = Make(name, position, parent);
        g.AddComponent<Image>().sprite = sprite;
        // The rect is 200 by 50 and centred on the object's position.
        g.GetComponent<RectTransform>().rect = new Rect(-100, -25, 200, 50);
        return g.AddComponent<Button>();
    }

    /// <summary>Sets a private [SerializeField] field, as the scene's saved data does.</summary>
    private static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        // GetField does not return a base class's private fields, so the loop climbs BaseType
        // until one declares the field. If no class declares it, type becomes null after object
        // and the next GetField call throws NullReferenceException.
        for (System.Type type = target.GetType(); info == null; type = type.BaseType)
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // FieldInfo.SetValue throws ArgumentException when the value cannot be assigned to the
        // field's type. That is why the masks are cast to LayerMask before being passed in.
        info.SetValue(target, value);
    }
}
