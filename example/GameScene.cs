using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built as the engine's scene loader would build it: the objects that the scripts
/// look up, under the names they use, with private serialized fields filled by reflection. Blank
/// placeholders stand for art and sound.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Masks are built as 1 &lt;&lt; layer, so the body and bicycle layers together give 256 | 2048
    /// = 2304, and the line layer alone gives 1.
    /// </summary>
    public const int LineLayer = 0;
    public const int BodyLayer = 8;
    public const int SawLayer = 9;
    public const int BicycleLayer = 11;

    public static void Build()
    {
        var player = New("Player", null);
        var controller = player.AddComponent<PlayerController>();
        controller.MaxVelocity = new Vector2(12, 12);
        controller.Speed = 30;
        player.AddComponent<VerticalVelocityLimit2D>();
        player.AddComponent<Collider2D>().isTrigger = true;
        foreach (var (name, x) in new[] { ("RWheel", -1f), ("FWheel", 1f) })
        {
            var wheel = Part(name, player, BicycleLayer, new Vector2(x, -0.5f));
            // Wheels react only to contacts on the line layer.
            wheel.AddComponent<CollisionDetector>().Layer = 1 << LineLayer;
            wheel.AddComponent<Joint2D>();
        }
        var ragdoll = New("Ragdoll", player);
        foreach (var (name, y) in new[] { ("Torso", 1f), ("Head", 2f) })
        {
            var part = Part(name, ragdoll, BodyLayer, new Vector2(0, y));
            // Part gives every body part a collider, but only the head keeps its collider enabled.
            part.GetComponent<Collider2D>().enabled = name == "Head";
            part.AddComponent<CollisionDetector>().Layer = 1 << LineLayer;
            part.AddComponent<Joint2D>();
            part.AddComponent<DestroyableJoint>();
        }

        var boundary = New("Boundary", null);
        boundary.AddComponent<Collider2D>();
        boundary.AddComponent<CollisionDetector>().Layer = (1 << BodyLayer) | (1 << BicycleLayer);

        var camera = New("Main Camera", null);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<CameraController>();
        follow.FollowTarget = player.transform;
        follow.FollowOffset = new Vector2(6, 0);

        var gui = New("GUI", null);
        gui.AddComponent<RectTransform>();
        var pop = New("TextPop", null);
        gui.AddComponent<GUIManager>().TextPopPrefab = pop.AddComponent<Text>();
        New("TimeText", gui).AddComponent<Text>();
        New("ScoreText", gui).AddComponent<Text>();
        New("MainMenuPanel", gui).AddComponent<RectTransform>();
        var gameOver = New("GameOverPanel", gui);
        gameOver.AddComponent<RectTransform>();
        New("GameOverScoreText", gameOver).AddComponent<Text>();

        var particles = New("ParticleManager", null);
        particles.AddComponent<ParticleManager>();
        foreach (var name in new[] { "BloodParticleSystem", "GroundParticleSystem", "BicycleCollisionParticleSystem", "LineDrawParticleSystem" })
        {
            New(name, particles).AddComponent<ParticleSystem>();
        }

        var audio = New("AudioManager", null).AddComponent<AudioManager>();
        audio.BicycleRiding = Clip("Riding");
        audio.BicycleSawCollide = Clip("SawCollide");
        audio.BloodEffects = new[] { Clip("Blood1"), Clip("Blood2") };
        audio.GateHit = Clip("GateHit");
        audio.HeadImpact = Clip("HeadImpact");
        audio.GameOver = Clip("GameOver");

        New("LineRendererDrawer", null).AddComponent<LineRendererDrawer>().Material = new Material { name = "Line" };

        var pooler = New("StochasticObjectPooler", null).AddComponent<StochasticObjectPooler>();
        SetPool(pooler, (Gate("SawGateHigh", 3), 1f), (Gate("SawGateLow", -3), 3f));

        // GameManager is added last, so every object above already exists when it is added.
        New("GameManager", null).AddComponent<GameManager>();
    }

    /// <summary>An inactive gate prefab: a trigger for the bicycle, a spinning saw at sawY, an indicator.</summary>
    public static GameObject Gate(string name, float sawY)
    {
        var gate = New(name, null);
        // The prefab is made inactive before its scripts are added. FindObjectsOfType skips
        // inactive objects, so prefabs never count among the gates in play.
        gate.SetActive(false);
        var indicator = gate.AddComponent<GateIndicator>();
        indicator.indicatorSprite = new Sprite { name = "Indicator" };
        indicator.spriteColor = Color.white;
        var trigger = New("Trigger", gate);
        trigger.AddComponent<TriggerDetector>().Layer = 1 << BicycleLayer;
        var saw = Part("Saw", gate, SawLayer, new Vector2(0, sawY));
        saw.AddComponent<RotateRigidbody2D>().Speed = 360;
        saw.AddComponent<CollisionDetector>().Layer = (1 << BodyLayer) | (1 << BicycleLayer);
        return gate;
    }

    /// <summary>Fills the pooler's private objectsToPool, as the scene loader would.</summary>
    public static void SetPool(StochasticObjectPooler pooler, params (GameObject prefab, float probability)[] entries)
    {
        // These reflection lookups depend on the exact names: a non-public nested
        // StochasticPoolObject with public fields prefab and probability. If any of them is
        // renamed, GetNestedType or GetField returns null and this throws at run time.
        var type = typeof(StochasticObjectPooler).GetNestedType("StochasticPoolObject", BindingFlags.NonPublic);
        var array = Array.CreateInstance(type, entries.Length);
        for (var i = 0; i < entries.Length; i++)
        {
            var entry = Activator.CreateInstance(type);
            type.GetField("prefab").SetValue(entry, entries[i].prefab);
            type.GetField("probability").SetValue(entry, entries[i].probability);
            array.SetValue(entry, i);
        }
        // objectsToPool must stay a non-public instance field, or GetField returns null.
        typeof(StochasticObjectPooler).GetField("objectsToPool", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pooler, array);
    }

    /// <summary>The game manager's state, read off its private field as a debugger would.</summary>
    public static GameManager.GameState State()
    {
        var field = typeof(GameManager).GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance);
        // FindObjectOfType gives null when no active GameManager exists, and GetValue on an
        // instance field with a null target throws.
        return (GameManager.GameState)field.GetValue(UnityEngine.Object.FindObjectOfType<GameManager>());
    }

    static GameObject New(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the new child keeps its zero local position and starts at
        // its parent's origin.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Part(string name, GameObject parent, int layer, Vector2 localPosition)
    {
        var go = New(name, parent);
        go.layer = layer;
        go.transform.localPosition = localPosition;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Collider2D>();
        return go;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
