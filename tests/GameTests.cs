/*
 * Drives the game scene through the helpers inherited from SceneTest, mostly by registering
 * GameScene.Build as scene 0, feeding pointer input and contact messages frame by frame, and
 * reading back objects, texts, particle counts and sounds. Input goes in through Host.Pointer and
 * Host.Frame, and contacts go in through SendMessage or the Hit helper. GameObject.Find returns
 * only active objects, so a null result means hidden or absent. The SceneTest constructor resets
 * the static Host and fixes the random seed before every test, so random picks repeat from run to
 * run. The advertisement test touches only static Advertisement state and loads no scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The jobs that run on the game's scene.</summary>
public class GameTests : SceneTest
{
    [Fact]
    public void FirstTouchStartsTheRun()
    {
        // Five idle frames must leave the game in its menu with no active player; then the first
        // touch switches to the Game state within a single frame.
        LoadGame();
        Host.Frames(5);
        Assert.Equal(GameManager.GameState.Menu, State());
        Assert.Null(GameObject.Find("Player"));

        Host.Pointer(true, Vector2.zero);
        Host.Frame();
        Assert.Equal(GameManager.GameState.Game, State());
        Assert.NotNull(GameObject.Find("Player"));
        Assert.NotNull(GameObject.Find("ScoreText"));
        Assert.Null(GameObject.Find("MainMenuPanel"));
    }

    [Fact]
    public void TouchAndDragDrawALineOfTheNewestPoints()
    {
        LoadGame();
        // Capping the line at four points lets five touches show which point gets dropped.
        Object.FindObjectOfType<LineRendererDrawer>().NumberOfPoints = 4;
        var drawn = new Vector2[5];
        for (var i = 0; i < 5; i++)
        {
            Host.Pointer(true, new Vector2(300 + 10 * i, 100));
            Host.Frame();
            // Each touch is recorded in world space through the main camera, so the expectations
            // need no knowledge of the camera's settings.
            drawn[i] = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // After the second touch, the collider holds two points: one 50 units left of that
            // touch at the same height, then the touch itself.
            if (i == 1)
            {
                var first = Object.FindObjectOfType<EdgeCollider2D>().points;
                Assert.Equal(new[] { new Vector2(drawn[1].x - 50, drawn[1].y), drawn[1] }, first);
            }
        }
        var line = Object.FindObjectOfType<LineRenderer>();
        // With four points allowed, the line and its collider both keep drawn[1] to drawn[4] in
        // touch order, so the oldest touch is the one dropped.
        Assert.Equal(drawn.Skip(1), line.GetComponent<EdgeCollider2D>().points);
        Assert.Equal(drawn.Skip(1), Enumerable.Range(0, line.positionCount).Select(k => (Vector2)line.GetPosition(k)));
        // One line particle is emitted for each of the five frames the finger was down.
        Assert.Equal(5, Particles("LineDrawParticleSystem"));
    }

    [Fact]
    public void RiderIsPushedOnlyWhileGroundedWithinMaxVelocity()
    {
        LoadGame();
        // Draw(2) starts the run and lifts the finger, so the rider starts at x speed 5 while the
        // second audio source is still silent.
        var line = Draw(2);
        var player = GameObject.Find("Player");
        var body = player.GetComponent<Rigidbody2D>();
        Assert.Equal(5f, body.velocity.x);
        Assert.False(Audio[1].isPlaying);

        // An upward speed of 40 shows the caps. After 50 grounded frames, y is held at 12, while x
        // ends a single step's push (30 times fixedDeltaTime) past 12 instead of growing every
        // frame.
        body.velocity = new Vector2(0, 40);
        for (var i = 0; i < 50; i++)
        {
            player.SendMessage("OnTriggerStay2D", line);
            Host.Frame();
        }
        Assert.Equal(12 + 30 * Time.fixedDeltaTime, body.velocity.x, 3);
        Assert.Equal(12f, body.velocity.y);
        // The second audio source plays while the rider stays on the line.
        Assert.True(Audio[1].isPlaying);

        var wheel = GameObject.Find("FWheel");
        // A wheel contact at (40, 0) must move the ground dust to 0.1 above that point and emit
        // exactly one particle.
        wheel.SendMessage("OnCollisionStay2D", new Collision2D(line, Vector2.zero, new Vector2(40, 0)));
        Assert.Equal(new Vector3(40, 0.1f, 0), GameObject.Find("GroundParticleSystem").transform.position);
        Assert.Equal(1, Particles("GroundParticleSystem"));

        // Leaving the line silences the second source after one frame.
        player.SendMessage("OnTriggerExit2D", line);
        Host.Frame();
        Assert.False(Audio[1].isPlaying);
    }

    [Fact]
    public void GatesSpawnAheadOneAFrameAndScoreOnce()
    {
        LoadGame();
        // No gate exists on the frame the run starts. One appears on the next frame and a second
        // on the frame after, at x 30 and 60, so gates are spaced 30 apart.
        Host.Pointer(true, Vector2.zero);
        Host.Frame();
        Assert.Empty(Gates);
        Host.Frame();
        Assert.Single(Gates);
        Host.Frame();
        Assert.Equal(new[] { 30f, 60f }, Gates.Select(g => g.transform.position.x));
        // Once the player is past the first gate at x 31, a third gate appears at 90 within two
        // frames.
        GameObject.Find("Player").transform.position = new Vector3(31, 0, 0);
        Host.Frames(2);
        Assert.Equal(new[] { 30f, 60f, 90f }, Gates.Select(g => g.transform.position.x));

        var trigger = Gates[0].GetComponentInChildren<TriggerDetector>().gameObject;
        // The head entering the trigger does not score, and the rear wheel entering twice scores
        // only once. So the text reads 1, pops above scale 1, and GateHit is the only one-shot
        // sound.
        trigger.SendMessage("OnTriggerEnter2D", GameObject.Find("Head").GetComponent<Collider2D>());
        trigger.SendMessage("OnTriggerEnter2D", GameObject.Find("RWheel").GetComponent<Collider2D>());
        trigger.SendMessage("OnTriggerEnter2D", GameObject.Find("RWheel").GetComponent<Collider2D>());
        Host.Frame();
        Assert.Equal("1", Gui("ScoreText").GetComponent<Text>().text);
        Assert.True(Gui("ScoreText").localScale.x > 1);
        Assert.Equal(new[] { "GateHit" }, Audio[0].OneShots.Select(c => c.name));

        // The indicator grows as a gate nears the right screen edge: it is 1 at the edge and 0 at
        // 50 units away. For example, with the edge at x 70, the gate at 90 gives (50 - 20) / 50 =
        // 0.6.
        var edge = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0)).x;
        var indicator = Gates[2].transform.FindChild("Indicator");
        Assert.Equal((50 - Mathf.Abs(edge - 90)) / 50, indicator.localScale.x, 3);
        Assert.Equal(Vector3.zero, Gates[0].transform.FindChild("Indicator").localScale);
        // Sixty units past the edge the formula would give (50 - 60) / 50 = -0.2, and the expected
        // scale of zero shows it is held at 0.
        Gates[2].transform.position = new Vector3(edge + 60, 0, 0);
        Host.Frame();
        Assert.Equal(Vector3.zero, indicator.localScale);
    }

    [Fact]
    public void PoolPicksByWeightAndReusesInactiveInstances()
    {
        // Both templates start inactive. Light has a child with a collider, so a trigger can be
        // aimed at one part of a clone.
        var light = new GameObject("Light");
        new GameObject("Part").AddComponent<Collider2D>().transform.SetParent(light.transform);
        light.SetActive(false);
        var heavy = new GameObject("Heavy");
        heavy.SetActive(false);
        var pooler = Add<StochasticObjectPooler>();
        // Heavy weighs 3 and Light 1, so about a quarter of picks should be Light. That is 100 of
        // 400, accepted between 70 and 130 under the fixed seed.
        GameScene.SetPool(pooler, (light, 1f), (heavy, 3f));
        Host.Frame();

        var picks = Enumerable.Range(0, 400).Select(_ => pooler.GetRandomPooledObject()).ToList();
        // Only two distinct objects come back across 400 picks: while a clone stays inactive, the
        // pool hands out that same instance again.
        Assert.Equal(2, picks.Distinct().Count());
        Assert.InRange(picks.Count(p => p.name == "Light(Clone)"), 70, 130);

        var held = picks.First(p => p.name == "Light(Clone)");
        // An active clone counts as in use, so the next Light pick must be a different instance.
        held.SetActive(true);
        Assert.NotSame(held, Enumerable.Range(0, 20).Select(_ => pooler.GetRandomPooledObject()).First(p => p.name == "Light(Clone)"));
        var cleaner = Add<DisableOnTrigger>();
        cleaner.Layer = 1;
        // A trigger hit on the clone's child collider must make held available again, so the whole
        // clone, not just the part, goes back to the pool.
        cleaner.gameObject.SendMessage("OnTriggerEnter2D", held.GetComponentInChildren<Collider2D>());
        Assert.Same(held, Enumerable.Range(0, 20).Select(_ => pooler.GetRandomPooledObject()).First(p => p.name == "Light(Clone)"));
    }

    /// <summary>
    /// Each row names an ending, the particle system expected to fire with its count (null when
    /// none is checked), and the text the last one-shot sound's name must start with.
    /// </summary>
    [Theory]
    [InlineData("saw on wheel", "BicycleCollisionParticleSystem", 6, "SawCollide")]
    [InlineData("saw on head", "BloodParticleSystem", 3, "Blood")]
    [InlineData("head on line", "BloodParticleSystem", 5, "HeadImpact")]
    [InlineData("boundary", null, 0, "GameOver")]
    [InlineData("stall", null, 0, "GameOver")]
    public void EachEndShowsTheScoreAndBreaksTheRagdoll(string end, string particles, int count, string sound)
    {
        LoadGame();
        var line = Draw(2);
        var wheel = GameObject.Find("RWheel");
        var head = GameObject.Find("Head");
        // The rear wheel passes the first gate before any ending, so every ending must show a
        // score of 1.
        Gates[0].GetComponentInChildren<TriggerDetector>().gameObject.SendMessage("OnTriggerEnter2D", wheel.GetComponent<Collider2D>());
        var saw = Gates[0].GetComponentInChildren<RotateRigidbody2D>().gameObject;
        var hitBody = end == "saw on wheel" ? wheel : head;
        // The camera's x is taken before the ending, as the baseline for its final move.
        var cameraX = Camera.main.transform.position.x;
        switch (end)
        {
            case "saw on wheel":
            case "saw on head":
                Hit(saw, hitBody, new Vector2(3.4f, 0));
                break;
            case "head on line":
                Hit(head, line.gameObject, Vector2.zero);
                break;
            case "boundary":
                Hit(GameObject.Find("Boundary"), wheel, Vector2.zero);
                break;
            // For a stall, the limit is set to 0 and the player stopped. The run must survive 90
            // more frames yet be over within the following 20, and the camera baseline is retaken
            // after the first still frame.
            case "stall":
                Object.FindObjectOfType<VerticalVelocityLimit2D>().Limit = 0;
                GameObject.Find("Player").GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                Host.Frame();
                cameraX = Camera.main.transform.position.x;
                Host.Frames(90);
                Assert.Equal(GameManager.GameState.Game, State());
                break;
        }
        Host.Frames(20);

        Assert.Equal(GameManager.GameState.Death, State());
        Assert.True(Gui("GameOverPanel").gameObject.activeSelf);
        Assert.False(Gui("ScoreText").gameObject.activeSelf);
        Assert.Equal("1", GameOverScore);
        if (particles != null) Assert.Equal(count, Particles(particles));
        Assert.StartsWith(sound, Audio[0].OneShots.Last().name);
        // A saw hit must send the body it struck back at x speed -5, and a hit on the wheel also
        // removes that wheel's joint.
        if (end.StartsWith("saw")) Assert.Equal(-5f, hitBody.GetComponent<Rigidbody2D>().velocity.x, 3);
        if (end == "saw on wheel") Assert.Null(wheel.GetComponent<Joint2D>());
        // Every ending breaks the ragdoll: no joints remain on its active parts, every collider is
        // enabled, and the vertical limiter is gone.
        Assert.Empty(GameObject.Find("Ragdoll").GetComponentsInChildren<Joint2D>());
        Assert.All(GameObject.Find("Ragdoll").GetComponentsInChildren<Collider2D>(), c => Assert.True(c.enabled));
        Assert.Null(Object.FindObjectOfType<VerticalVelocityLimit2D>());
        // Two hundred frames later, the camera must have moved 3 units right of its baseline and
        // stopped there.
        Host.Frames(200);
        Assert.Equal(cameraX + 3, Camera.main.transform.position.x, 2);
    }

    [Fact]
    public void AReusedGateRunsItsSawHandlerOnce()
    {
        // The pool gets a single gate template before any frame runs.
        Host.Scenes.Add(GameScene.Build);
        Host.Load(0);
        GameScene.SetPool(Object.FindObjectOfType<StochasticObjectPooler>(), (GameScene.Gate("OnlyGate", 3), 1f));
        Draw(1);
        var gate = Gates[0];
        var player = GameObject.Find("Player");
        // Each time, the deactivated gate must come back as the newest gate, so the same instance
        // is reused twice.
        foreach (var x in new[] { 30f, 60f })
        {
            gate.SetActive(false);
            player.transform.position = new Vector3(x, 0, 0);
            Host.Frame();
            Assert.Same(gate, Gates.Last());
        }
        // One saw hit on the head after two reuses must emit three blood particles, the same as a
        // fresh gate in the theory above. So the saw's handler is not added again on each reuse.
        Hit(gate.GetComponentInChildren<RotateRigidbody2D>().gameObject, GameObject.Find("Head"), new Vector2(3.4f, 0));
        Assert.Equal(3, Particles("BloodParticleSystem"));
    }

    [Fact]
    public void ClickAfterDeathReloadsTheScene()
    {
        LoadGame();
        Draw(1);
        var game = Object.FindObjectOfType<GameManager>();
        // The death frame keeps the same GameManager. Only the later click reloads the scene, and
        // two frames after it a new manager is back in the menu.
        Hit(GameObject.Find("Boundary"), GameObject.Find("RWheel"), Vector2.zero);
        Host.Frame();
        Assert.Same(game, Object.FindObjectOfType<GameManager>());
        Host.Pointer(true, Vector2.zero);
        Host.Frame();
        Host.Frame();
        Assert.NotSame(game, Object.FindObjectOfType<GameManager>());
        Assert.Equal(GameManager.GameState.Menu, State());
        Assert.NotNull(GameObject.Find("MainMenuPanel"));
    }

    [Fact]
    public void RestartsReloadSceneZeroAndKeepTheFirstKeeper()
    {
        // The builder counts its runs and adds a fresh Keeper on each one.
        var builds = 0;
        Host.Scenes.Add(() =>
        {
            builds++;
            Add<DontDestroyOnLoad>("Keeper");
            Add<RestartGame>("Restart");
            Add<RestartOnTriggerEnter>("Trap");
        });
        Host.Load(0);
        Host.Frame();
        var keeper = GameObject.Find("Keeper");
        // One direct restart and one from the trap make three builds in all; the trap restarts
        // even when entered by null.
        Object.FindObjectOfType<RestartGame>().Restart();
        Host.Frame();
        GameObject.Find("Trap").SendMessage("OnTriggerEnter2D", null);
        Host.Frames(2);
        Assert.Equal(3, builds);
        // Only the first Keeper survives, so the Keepers built by the two reloads do not stay
        // beside it.
        Assert.Same(keeper, Object.FindObjectsOfType<DontDestroyOnLoad>().Single().gameObject);
    }

    [Fact]
    public void AdsShowEveryFifthCallOnlyWhenReady()
    {
        // Shown is static, so it is zeroed before counting.
        Advertisement.Shown = 0;
        AdManager.Show();
        Assert.Equal(0, Advertisement.Shown);

        // Once the service is ready, Show shows at once, while ShowEveryFifth shows only on its
        // fifth call. So the count goes 1, stays 1 for four calls, then reaches 2.
        Advertisement.Ready = true;
        AdManager.Show();
        for (var i = 0; i < 4; i++) AdManager.ShowEveryFifth();
        Assert.Equal(1, Advertisement.Shown);
        AdManager.ShowEveryFifth();
        Assert.Equal(2, Advertisement.Shown);

        // Five calls while not ready show nothing, and Ready is left false for whatever runs next.
        Advertisement.Ready = false;
        for (var i = 0; i < 5; i++) AdManager.ShowEveryFifth();
        Assert.Equal(2, Advertisement.Shown);
    }

    [Fact]
    public void GuiShowsTimeAndPopsText()
    {
        LoadGame();
        var gui = Object.FindObjectOfType<GUIManager>();
        // The time is shown with one decimal, so 12.34 reads 12.3.
        gui.SetTime(12.34f);
        Assert.Equal("Time: 12.3", Gui("TimeText").GetComponent<Text>().text);

        var score = Gui("ScoreText").GetComponent<Text>();
        // The first call pops the existing score text in place; the second creates a new "+1" text
        // at world (3, 4).
        gui.PopText(score);
        gui.PopText("+1", new Vector2(3, 4));
        var pop = gui.gameObject.GetComponentsInChildren<Text>().Single(t => t.text == "+1");
        Assert.Equal(new Vector3(3, 4, 0), pop.transform.position);
        // Over 30 frames, both texts must swell to about 1.2 and then settle back between 0.9 and
        // 1.
        float scoreMax = 0, popMax = 0;
        for (var i = 0; i < 30; i++)
        {
            Host.Frame();
            scoreMax = System.Math.Max(scoreMax, score.transform.localScale.x);
            popMax = System.Math.Max(popMax, pop.transform.localScale.x);
        }
        Assert.True(scoreMax >= 1.199f && popMax >= 1.199f);
        Assert.InRange(score.transform.localScale.x, 0.9f, 1f);
        Assert.InRange(pop.transform.localScale.x, 0.9f, 1f);
    }
}
