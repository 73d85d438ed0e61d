/*
 * Builds the game's four scenes in code and publishes what Program needs from each. Register fills
 * SceneManager's build list with builders: 0 is the menu, 1 the playable level, 2 the game-over
 * screen and 3 the win screen, and each builder runs whenever its scene loads. Every builder ends
 * in Show, which overwrites all three static references at once, so anything a scene lacks reads
 * as null. The Level constructor lays out the two rooms and wires up the player, items, door,
 * pimples and enemy through the helpers Obj, Box, Asset, Clip, Splat and Prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The four scenes, by build index, holding what the Unity scenes would: objects and inspector values
/// wired to the game's classes. Missing art (meshes, textures, clips, materials, prefabs, the compute
/// shader) is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Doors and items go on layer 6, and the player's interactableLayer is the matching mask 1
    /// &lt;&lt; 6 = 64, so both depend on this one constant.
    /// </summary>
    public const int InteractableLayer = 6;

    /// <summary>The button of the scene on screen, if it has one.</summary>
    public static Action button;
    public static AudioManager audioManager;
    /// <summary>
    /// Set only by scene 1; it is null on the menu and end screens, and that null is how Program
    /// knows player commands have nothing to act on.
    /// </summary>
    public static Level level;

    public static void Register()
    {
        // Cleared first so a second Register does not append a second copy; a list index is the
        // build index that LoadScene takes.
        SceneManager.buildList.Clear();
        // Each load of scene 1 runs the lambda again and so constructs a new Level.
        SceneManager.buildList.AddRange(new Action[] { Menu, () => Show(level: new Level()), () => EndScreen("Game over"), () => EndScreen("You win") });
    }

    static void Show(Action button = null, AudioManager audioManager = null, Level level = null)
    {
        // Parameters left at null clear whatever the previous scene published: loading scene 2
        // after the level leaves button set and audioManager and level null.
        Scenes.button = button;
        Scenes.audioManager = audioManager;
        Scenes.level = level;
    }

    public static void Menu()
    {
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.MasterMixer = Asset<AudioMixer>("Master");
        audio.Ambience = Asset<AudioMixer>("Ambience");
        audio.SoundEffects = Asset<AudioMixer>("Sound effects");
        // The start button's OnClick becomes the scene's button, which Program's click command
        // invokes.
        Show(new GameObject("Start button").AddComponent<StartGame>().OnClick, audio);
    }

    public static void EndScreen(string title) => Show(new GameObject(title).AddComponent<ClickThroughMenu>().OnClick);

    internal static GameObject Obj(string name, Vector3 localPosition, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        // Set after the parent, so the position is measured from the parent; with no parent it is
        // a world position.
        g.transform.localPosition = localPosition;
        return g;
    }

    internal static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    internal static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    internal static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    internal static MukSplat Splat(string name, bool cleans, float minScale, float maxScale)
    {
        var splat = ScriptableObject.CreateInstance<MukSplat>();
        splat.name = name;
        splat.cleans = cleans;
        splat.min_scale = minScale;
        splat.max_scale = maxScale;
        splat.blit_texture = Asset<Texture2D>(name);
        return splat;
    }

    /// <summary>A prefab: an inactive template that Instantiate copies.</summary>
    internal static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }
}

/// <summary>
/// Scene 1: room one holds the player, the items on their shelves, two pimples and a flickering light;
/// the door in its far wall opens into room two, where the enemy wanders and the exit waits.
/// </summary>
public class Level
{
    /// <summary>
    /// Public so that Program can drive and report the scene through Scenes.level: movement and the
    /// hands take input, while player, filter and enemy feed the state line.
    /// </summary>
    public GameObject player;
    public PlayerMovement movement;
    public InventoryComponent inventory;
    public FilterComponent filter;
    public Hand left, right;
    public MuckManager muck;
    public FilterUiDebugger display;
    public FilterVisual visual;
    public FilterItem filterItem;
    public KeyItem key;
    public VialItem vial;
    public RagItem rag;
    public Door door;
    public PimplePop pimple, oozingPimple;
    public LightFlicker flicker;
    public EnemyAI enemy;

    /// <summary>
    /// Order matters: the door exists before the key that unlocks it, and the player and its
    /// MuckManager exist before the enemy, which stores both.
    /// </summary>
    public Level()
    {
        // The floor spans x -6 to 6 and z -5 to 21; room one runs x -3 to 3 and z -3 to 6, and
        // room two runs x -5 to 5 and z 6 to 20.
        Solid("Floor", new Vector3(0, -0.5f, 8), new Vector3(12, 1, 26));
        Solid("Back wall", new Vector3(0, 1.5f, -3), new Vector3(6.5f, 3, 0.5f));
        Solid("West wall", new Vector3(-3, 1.5f, 1.5f), new Vector3(0.5f, 3, 9));
        Solid("East wall", new Vector3(3, 1.5f, 1.5f), new Vector3(0.5f, 3, 9));
        // The west piece is centred at -2.875 and is 4.25 wide, so it covers -5 to -0.75; with the
        // east piece mirrored, this leaves a 1.5 gap at z 6.
        Solid("Door wall west", new Vector3(-2.875f, 1.5f, 6), new Vector3(4.25f, 3, 0.5f));
        Solid("Door wall east", new Vector3(2.875f, 1.5f, 6), new Vector3(4.25f, 3, 0.5f));
        Solid("Far west wall", new Vector3(-5, 1.5f, 13), new Vector3(0.5f, 3, 14));
        Solid("Far east wall", new Vector3(5, 1.5f, 13), new Vector3(0.5f, 3, 14));
        Solid("End wall", new Vector3(0, 1.5f, 20), new Vector3(10.5f, 3, 0.5f));

        var lamp = Scenes.Obj("Ceiling light", new Vector3(0, 2.8f, 1));
        lamp.AddComponent<Light>().intensity = 2;
        flicker = lamp.AddComponent<LightFlicker>();
        flicker.intensity = 0.75f;
        flicker.frequency = 0.5f;

        BuildPlayer();

        var hinge = Scenes.Obj("Door hinge", new Vector3(-0.75f, 1, 6));
        // The panel sits 0.75 from its hinge, so it is centred at x 0 and fills the gap exactly;
        // as the hinge's child, it swings about x -0.75 when the hinge turns.
        var panel = Scenes.Obj("Door", new Vector3(0.75f, 0, 0), hinge.transform);
        panel.layer = Scenes.InteractableLayer;
        Scenes.Box(panel, new Vector3(1.5f, 2, 0.1f));
        door = panel.AddComponent<Door>();
        door.doorParent = hinge.transform;

        filterItem = Item<FilterItem>("Filter refill", new Vector3(1.5f, 1.6f, 0));
        key = Item<KeyItem>("Key", new Vector3(-1.5f, 1.6f, 0));
        key.unlocksDoor = door;
        vial = Item<VialItem>("Vial", new Vector3(0, 1.6f, -1.5f));
        vial.brokenVial = Scenes.Prefab("Broken vial");
        rag = Item<RagItem>("Rag", new Vector3(1.2f, 1.6f, 1.2f));

        pimple = Pimple("Pimple", new Vector3(-2, 1, 3));
        // The plain pimple gets a one-time splat and an explosion prefab, and the oozing one a
        // continual splat with a 0.5 tick delay; fields not set here keep their defaults.
        pimple.one_time_splat = Scenes.Splat("Pimple splat", false, 1, 2);
        pimple.explode_prefab = Scenes.Prefab("Pimple explosion");
        oozingPimple = Pimple("Oozing pimple", new Vector3(2, 1, 3));
        oozingPimple.continual_splat = Scenes.Splat("Ooze", false, 0.3f, 0.6f);
        oozingPimple.tick_delay = 0.5f;

        BuildEnemy();

        var exit = Scenes.Obj("Exit", new Vector3(0, 1, 19.5f));
        Scenes.Box(exit, new Vector3(2, 2, 0.8f), true);
        exit.AddComponent<EndGame>();
    }

    void BuildPlayer()
    {
        player = Scenes.Obj("Player", new Vector3(0, 1, 0));
        var body = player.AddComponent<CharacterController>();
        body.radius = 0.3f;
        var footsteps = player.AddComponent<AudioSource>();
        footsteps.loop = true;
        var animator = player.AddComponent<Animator>();
        // Both use clips call HandAnimationEnded, differing only in the argument: 0 for the left
        // clip and 1 for the right.
        animator.AddClip("PlayerUseLeft", 0.5f, "HandAnimationEnded", 0);
        animator.AddClip("PlayerUseRight", 0.5f, "HandAnimationEnded", 1);
        animator.AddClip("PlayerDeath", 1.5f, "DeathAnimationEnded");
        movement = player.AddComponent<PlayerMovement>();
        movement.movementInput = new InputAction("Move");
        movement.aimingInput = new InputAction("Look");
        movement.footstepClip = Scenes.Clip("footsteps", 0.6f);
        movement.interactableLayer = 1 << Scenes.InteractableLayer;
        inventory = player.AddComponent<InventoryComponent>();
        inventory.Owner = movement;
        filter = player.AddComponent<FilterComponent>();
        movement.filter = filter;
        player.AddComponent<PlayerState>().Owner = movement;

        filter.cough1 = Scenes.Clip("cough1", 1);
        filter.cough2 = Scenes.Clip("cough2", 1);
        filter.breathe_normal_loop = Scenes.Clip("breathe_normal_loop", 3);
        filter.breathe_heavy_loop = Scenes.Clip("breathe_heavy_loop", 3);
        filter.breathe_wheeze_loop = Scenes.Clip("breathe_wheeze_loop", 3);
        // Coughs and breathing have separate child sources; breathing starts on the normal loop,
        // looping and already playing.
        filter.coughSource = Scenes.Obj("Cough", Vector3.zero, player.transform).AddComponent<AudioSource>();
        filter.wheezeSource = Scenes.Obj("Breath", Vector3.zero, player.transform).AddComponent<AudioSource>();
        filter.wheezeSource.clip = filter.breathe_normal_loop;
        filter.wheezeSource.loop = true;
        filter.wheezeSource.Play();

        var rig = Scenes.Obj("Muck", Vector3.zero, player.transform);
        muck = rig.AddComponent<MuckManager>();
        muck.compute_shader = Scenes.Asset<ComputeShader>("Muck simulation");
        muck.render_target = Scenes.Asset<RenderTexture>("Muck render");
        muck.velocity_targetA = Scenes.Asset<RenderTexture>("Velocity A");
        muck.velocity_targetB = Scenes.Asset<RenderTexture>("Velocity B");
        muck.color_targetA = Scenes.Asset<RenderTexture>("Colour A");
        muck.color_targetB = Scenes.Asset<RenderTexture>("Colour B");
        muck.blit_mat = Scenes.Asset<Material>("Blit");
        muck.clean_mat = Scenes.Asset<Material>("Clean");
        muck.dirt_mat = Scenes.Asset<Material>("Dirt");
        muck.muk_cam = Scenes.Obj("Muck camera", Vector3.zero, rig.transform).AddComponent<Camera>();
        muck.blit_sprite = Scenes.Obj("Blit sprite", Vector3.zero, muck.muk_cam.transform).AddComponent<MeshRenderer>();
        muck.test_splat = Scenes.Splat("Test splat", false, 0.5f, 1.5f);
        // This cleaning splat is also both hands' handClean, so the hands and MuckManager share
        // one object.
        muck.clean_splat = Scenes.Splat("Hand clean", true, 0.3f, 0.4f);
        muck.squeak = rig.AddComponent<AudioSource>();
        muck.squeak.clip = Scenes.Clip("squeak", 0.3f);

        // The camera is a child of the bob object, so anything movement does to headBobTransform
        // also moves the view and the hands hung from the camera.
        var head = Scenes.Obj("Head", new Vector3(0, 0.6f, 0), player.transform);
        var bob = Scenes.Obj("Head bob", Vector3.zero, head.transform);
        movement.headBobTransform = bob.transform;
        var cam = Scenes.Obj("Main Camera", Vector3.zero, bob.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        // x is the side sign: the left rest point is (-0.25, -0.2, 0.4) from the camera and the
        // right one is (0.25, -0.2, 0.4).
        left = Hand("Left", -1, cam.transform);
        right = Hand("Right", 1, cam.transform);
        inventory.LeftHand = left;
        inventory.RightHand = right;

        var segments = Scenes.Obj("Filter display", new Vector3(0.5f, -0.4f, 0.6f), cam.transform);
        display = segments.AddComponent<FilterUiDebugger>();
        // One segment per visible item, stacked 0.01 apart: i = 3 gives "Segment 03" at local y
        // 0.03.
        for (int i = 0; i < display.MaxItemsVisible; i++)
            Scenes.Obj($"Segment {i:00}", new Vector3(0, i * 0.01f, 0), segments.transform).AddComponent<MeshFilter>();
        var gauge = Scenes.Obj("Filter visual", new Vector3(-0.5f, -0.4f, 0.6f), cam.transform);
        visual = gauge.AddComponent<FilterVisual>();
        visual.filter_source = filter;
        visual.render = gauge.AddComponent<MeshRenderer>();
        visual.render.material = Scenes.Asset<Material>("Filter gauge");
    }

    Hand Hand(string side, float x, Transform cam)
    {
        // The cleaning point lies nearer the centre and the camera than the rest point, for the
        // left hand at (-0.1, -0.05, 0.25).
        var rest = Scenes.Obj(side + " rest", new Vector3(0.25f * x, -0.2f, 0.4f), cam);
        var cleaning = Scenes.Obj(side + " cleaning", new Vector3(0.1f * x, -0.05f, 0.25f), cam);
        // The palm is a separate object that starts at the rest point, so moving it leaves the
        // rest marker in place.
        var palm = Scenes.Obj(side + " palm", rest.transform.localPosition, cam);
        var hand = Scenes.Obj(side + " hand", Vector3.zero, palm.transform).AddComponent<Hand>();
        hand.BaseRelativePosition = rest.transform;
        hand.BaseCleaningPosition = cleaning.transform;
        hand.PalmCentre = palm;
        hand.interactInput = new InputAction(side + " interact");
        hand.useInput = new InputAction(side + " use");
        hand.muckManager = muck;
        hand.handClean = muck.clean_splat;
        // Each hand has its own cloth splat, with a scale of 0.6 to 0.8, against 0.3 to 0.4 for
        // the shared hand clean.
        hand.clothClean = Scenes.Splat("Cloth clean", true, 0.6f, 0.8f);
        hand.open_hand = Scenes.Obj(side + " open hand", Vector3.zero, hand.transform);
        hand.clean_hand = Scenes.Obj(side + " cleaning hand", Vector3.zero, hand.transform);
        hand.clean_hand.SetActive(false);
        return hand;
    }

    static void Solid(string name, Vector3 position, Vector3 size) => Scenes.Box(Scenes.Obj(name, position), size);

    /// <summary>An item on the interactable layer, resting on a shelf, with its glow light.</summary>
    static T Item<T>(string name, Vector3 position) where T : WorldItem, new()
    {
        // The shelf is 1.5 tall and centred at 0.75, so its top is at y 1.5; an item placed at y
        // 1.6 has its 0.2 box bottom there and rests on the shelf.
        Solid(name + " shelf", new Vector3(position.x, 0.75f, position.z), new Vector3(0.4f, 1.5f, 0.4f));
        var g = Scenes.Obj(name, position);
        g.layer = Scenes.InteractableLayer;
        Scenes.Box(g, Vector3.one * 0.2f);
        g.AddComponent<Rigidbody>();
        g.AddComponent<Animator>().AddClip("Out", 0.25f, "OnDestroyAnimationEnd");
        Scenes.Obj(name + " glow", Vector3.zero, g.transform).AddComponent<Light>().intensity = 8;
        // T is added last, so its collider, body, animator and glow child already exist when it is
        // attached.
        return g.AddComponent<T>();
    }

    static PimplePop Pimple(string name, Vector3 position)
    {
        var g = Scenes.Obj(name, position);
        // A trigger rather than a solid, so it does not block movement.
        Scenes.Box(g, new Vector3(1, 2, 1), true);
        return g.AddComponent<PimplePop>();
    }

    void BuildEnemy()
    {
        var g = Scenes.Obj("Enemy", new Vector3(3, 1, 14));
        Scenes.Box(g, new Vector3(1, 2, 1), true);
        g.AddComponent<NavMeshAgent>();
        var voice = g.AddComponent<AudioSource>();
        voice.loop = true;
        var audio = g.AddComponent<EnemyAudio>();
        audio.ambientAudio = voice;
        audio.passiveAmbleClip = Scenes.Clip("amble", 4);
        audio.aggroChaseClip = Scenes.Clip("chase", 4);
        audio.aggroSting = Scenes.Clip("sting", 1.5f);
        enemy = g.AddComponent<EnemyAI>();
        enemy.player = player;
        enemy.wanderNodes = new List<Transform>();
        // The four nodes are the corners of a 6 by 8 rectangle inside room two, at x ±3 and z 10
        // to 18.
        foreach (var node in new[] { new Vector3(3, 1, 10), new Vector3(3, 1, 18), new Vector3(-3, 1, 18), new Vector3(-3, 1, 10) })
            enemy.wanderNodes.Add(Scenes.Obj("Wander node", node).transform);
        enemy.chaseSpeed = 3;
        enemy.normalSpeed = 1.5f;
        // The enemy gets the same MuckManager that the hands use, plus its own splat.
        enemy.playerMuckManager = muck;
        enemy.mukSplat = Scenes.Splat("Enemy splat", false, 1, 2);
    }
}
