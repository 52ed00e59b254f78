/*
 * Checks the game's other scripts outside the game scene. Each test builds the few objects a
 * script needs with Add, drives them with pointer input or frames through Host, and compares the
 * numbers the script leaves behind. Several tests run their cases in sequence on the same objects,
 * so the order of steps matters.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scripts meant for other scenes, each on a few objects of its own.</summary>
public class ScriptTests : SceneTest
{
    [Fact]
    public void PressAndDragBuildAStripMeshAndAColliderPerPath()
    {
        Add<Camera>("Camera");
        var paths = Add<PathDrawer>("Paths");
        // Two presses at the same pixel and one 48 pixels to the right give a path of only two
        // points, so the repeated press adds none.
        foreach (var x in new[] { 400, 400, 448 })
        {
            Host.Pointer(true, new Vector2(x, 240));
            Host.Frame();
        }
        Host.Pointer(false, Vector2.zero);
        Host.Frame();

        var mesh = paths.gameObject.GetComponentInChildren<MeshFilter>().mesh;
        // Each path point gives a vertex on the path and one 2 units below it: (0, 0) and (0, -2)
        // for the first point, (1, 0) and (1, -2) for the second.
        var expected = new[] { new Vector3(0, 0, 0), new Vector3(0, -2, 0), new Vector3(1, 0, 0), new Vector3(1, -2, 0) };
        // Zip stops at the shorter array, so it is the uv check, expecting four entries, that pins
        // the vertex count.
        Assert.All(expected.Zip(mesh.vertices), p => Assert.True((p.First - p.Second).magnitude < 1e-4));
        // Triangles 0-2-1 and 1-2-3 cover the quad between the two points, with v 1 on the upper
        // vertices and v 0 on the lower ones.
        Assert.Equal(new[] { 0, 2, 1, 1, 2, 3 }, mesh.triangles);
        Assert.Equal(new[] { 1f, 0, 1, 0 }, mesh.uv.Select(uv => uv.y));
        Assert.Equal(2, paths.gameObject.GetComponentInChildren<EdgeCollider2D>().points.Length);

        // A new press after the lift starts a second path with its own collider.
        Host.Pointer(true, new Vector2(400, 240));
        Host.Frame();
        Assert.Equal(2, paths.gameObject.GetComponentsInChildren<EdgeCollider2D>().Length);
    }

    [Fact]
    public void CameraFollowsWithItsLocksThenEasesToItsStopAndZooms()
    {
        var target = new GameObject("Target");
        target.transform.position = new Vector3(10, 4, 0);
        var camera = Add<Camera>("Camera");
        var follow = camera.gameObject.AddComponent<CameraController>();
        follow.FollowTarget = target.transform;
        follow.FollowOffset = new Vector2(2, 1);
        // Target (10, 4) with offset (2, 1) gives (12, 1). So x follows the target plus the
        // offset, while y, locked by default, is the offset alone.
        Host.Frame();
        Assert.Equal(new Vector3(12, 1, 0), camera.transform.position);

        // Swapping the locks gives (2, 5): the locked x is just the offset, and the free y is 4 +
        // 1.
        follow.LockX = true;
        follow.LockY = false;
        Host.Frame();
        Assert.Equal(new Vector3(2, 5, 0), camera.transform.position);

        // After StopFollow, the camera must ignore the target's jump to (50, 50) and ease from x 2
        // to x 5, even with the call made twice. The zoom then settles at an orthographic size of
        // 2.5.
        follow.StopFollow();
        follow.StopFollow();
        follow.SetZoomSmooth(2);
        target.transform.position = new Vector3(50, 50, 0);
        Host.Frames(200);
        Assert.Equal(5, camera.transform.position.x, 3);
        Assert.Equal(5, camera.transform.position.y, 3);
        Assert.Equal(2.5f, camera.orthographicSize, 3);
    }

    [Fact]
    public void BackgroundsFollowTheCamera()
    {
        // The camera object carries the starfield and moves 7 right and 3 down each frame.
        var stars = Add<CameraOrtographicStarfield3D>("Camera");
        stars.Radius = 3;
        stars.Density = 40;
        var background = new GameObject("Background");
        background.transform.localScale = new Vector3(4, 1, 1);
        var material = background.AddComponent<MeshRenderer>().material;
        background.AddComponent<BackgroundTextureOffset>();
        var particles = new ParticleSystem.Particle[40];
        for (var i = 0; i < 30; i++)
        {
            stars.transform.position = new Vector3(i * 7, i * -3, -10);
            Host.Frame();
            Assert.Equal(40, stars.GetComponent<ParticleSystem>().GetParticles(particles));
            // All 40 particles must be reported each frame, and their raw positions must stay
            // within radius 3 (with a small tolerance) however far the camera travels.
            Assert.All(particles, p => Assert.True(p.position.magnitude <= 3.001f));
        }
        // The final camera position (203, -87) gives an expected offset of position × 2 / 4 on
        // both axes, that is (101.5, -43.5). Here 4 is the background's x scale, applied to y as
        // well.
        Assert.Equal(new Vector2(29 * 7 * 2 / 4f, 29 * -3 * 2 / 4f), material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void SpawnerLaysOutEachShippedPatternCellByCell()
    {
        // The expected patterns are split on CRLF, so the file itself must use CRLF line ends.
        var text = File.ReadAllText("SpawnConfigurations.txt");
        var coin = Add<Collectable>("Coin");
        var gem = Add<Collectable>("Gem");
        // The shipped CRLF file and the same patterns with LF line ends.
        var spawners = new[] { text, text.Replace("\r\n", "\n") }.Select(t =>
        {
            var spawner = Add<CollectableSpawner>();
            spawner.Collectables = new[] { coin, gem };
            spawner.SpawnConfigurations = new TextAsset(t);
            return spawner;
        }).ToList();
        Host.Frame();

        // Each pattern as its cells: line i lies along x, character j along y.
        var patterns = text.Split("\r\n\r\n").Select(p => string.Join(" ", p.Split("\r\n", System.StringSplitOptions.RemoveEmptyEntries)
            .SelectMany((line, i) => line.Select((d, j) => (i, j, d))).Where(c => c.d > '0').Select(c => $"{c.i},{c.j},{c.d}"))).ToList();
        foreach (var spawner in spawners)
        {
            // Across thirty spawns under the fixed seed, every pattern must appear and nothing
            // else. Because the cells are joined in order, the spawner must return them in the
            // same line-then-character order.
            var seen = Enumerable.Range(0, 30).Select(_ => string.Join(" ", spawner.SpawnRandomConfiguration(new Vector2(10, 20))
                .Select(c => $"{(c.transform.position.x - 10) / 2},{(c.transform.position.y - 20) / 2},{(c.name == "Coin(Clone)" ? 1 : 2)}"))).ToList();
            Assert.Equal(patterns.OrderBy(p => p), seen.Distinct().OrderBy(p => p));
        }
    }

    [Fact]
    public void CollectableFiresAndHidesForItsLayersOnly()
    {
        var coin = Add<Collectable>("Coin");
        // Layer acts as a bit mask: bit 11 admits only layer 11, so the contact on layer 8 is
        // ignored and the coin stays active.
        coin.Layer = 1 << 11;
        Collectable collected = null;
        coin.OnCollect += c => collected = c;
        var other = Add<Collider2D>("Head");
        other.gameObject.layer = 8;
        coin.gameObject.SendMessage("OnTriggerEnter2D", other);
        Assert.Null(collected);
        Assert.True(coin.gameObject.activeSelf);

        other.gameObject.layer = 11;
        coin.gameObject.SendMessage("OnTriggerEnter2D", other);
        Assert.Same(coin, collected);
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void ForcesAndVelocityLimitsActEachStep()
    {
        // Each body is stepped twice. The plain force of 10 gives x 0.4, and the impulse of 1 adds
        // 1 each step, giving y 2.
        var force = Add<AddForce2D>();
        force.Force = new Vector2(10, 0);
        var impulse = Add<AddForce2D>();
        impulse.Force = new Vector2(0, 1);
        impulse.ForceMode = ForceMode2D.Impulse;
        // The maximum mode caps only from above, so (5, -5) becomes (2, -5). The minimum mode,
        // with no limit set, lifts (-5, -1) to zero.
        var maximum = Add<VelocityLimit2D>();
        maximum.Limit = new Vector2(2, 2);
        maximum.GetComponent<Rigidbody2D>().velocity = new Vector2(5, -5);
        var minimum = Add<VelocityLimit2D>();
        minimum.Mode = VelocityLimit2D.VelocityLimitMode.Minimum;
        minimum.GetComponent<Rigidbody2D>().velocity = new Vector2(-5, -1);
        var floor = Add<Rigidbody2D>();
        floor.velocity = new Vector2(1, -3);
        // With its default setting, the vertical limiter keeps y at -3 while x becomes 5.
        floor.gameObject.AddComponent<VerticalVelocityLimit2D>();
        Host.Frames(2);

        Assert.Equal(0.4f, force.GetComponent<Rigidbody2D>().velocity.x, 4);
        Assert.Equal(new Vector2(0, 2), impulse.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new Vector2(2, -5), maximum.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Vector2.zero, minimum.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new Vector2(5, -3), floor.velocity);
    }

    [Fact]
    public void RotationsAreCopiedTurnedAndCountedAcrossTheWrap()
    {
        var target = Add<Rigidbody2D>();
        // The copy takes the target's 90 degrees divided by its scale of 2, giving 45.
        target.rotation = 90;
        var copy = Add<Rigidbody2D>().gameObject.AddComponent<CopyRotation>();
        copy.Target = target;
        copy.Scale = 2;
        var saw = Add<RotateRigidbody2D>();
        saw.Speed = 90;
        var turning = Add<RotationDetector>();
        turning.transform.eulerAngles = new Vector3(0, 0, 350);
        var still = Add<RotationDetector>();
        still.transform.eulerAngles = new Vector3(0, 0, 30);
        // This frame plus the six below make seven, so the saw turns 90 × 7 × fixedDeltaTime.
        Host.Frame();
        for (var i = 1; i <= 6; i++)
        {
            // The angle goes 355, 0, 5, ..., 20 across the 360 wrap. Six steps of 5 must count as
            // 30 degrees rather than about -330, while the unmoved detector counts 0.
            turning.transform.eulerAngles = new Vector3(0, 0, 350 + 5 * i);
            Host.Frame();
        }

        Assert.Equal(45, copy.GetComponent<Rigidbody2D>().rotation);
        Assert.Equal(90 * 7 * Time.fixedDeltaTime, saw.GetComponent<Rigidbody2D>().rotation, 3);
        Assert.Equal(30, turning.Rotation, 3);
        Assert.Equal(0, still.Rotation, 3);
    }

    [Fact]
    public void JointsBreakOnCollisionOrOnDestroy()
    {
        var remover = Add<RemoveJointsOnCollision>();
        remover.Layer = 1 << 8;
        remover.RemovalForce = new Vector2(0, 4);
        var part = Add<Rigidbody2D>("Part");
        part.gameObject.AddComponent<Collider2D>();
        part.gameObject.AddComponent<Joint2D>();
        part.gameObject.AddComponent<Joint2D>();
        // A part on layer 0 falls outside the mask 1 << 8, so it keeps both joints.
        Hit(remover.gameObject, part.gameObject, Vector2.zero);
        Host.Frame();
        Assert.Equal(2, part.GetComponents<Joint2D>().Length);

        part.gameObject.layer = 8;
        // On layer 8, both joints go and the part's velocity becomes the removal force (0, 4).
        Hit(remover.gameObject, part.gameObject, Vector2.zero);
        Host.Frame();
        Assert.Empty(part.GetComponents<Joint2D>());
        Assert.Equal(new Vector2(0, 4), part.velocity);

        var joint = Add<Joint2D>();
        var destroyable = joint.gameObject.AddComponent<DestroyableJoint>();
        // Destroy must flag the joint at once, and its Joint2D is gone once the frame has run.
        destroyable.Destroy();
        Host.Frame();
        Assert.True(destroyable.Destroyed);
        Assert.Empty(destroyable.GetComponents<Joint2D>());
    }

    [Fact]
    public void ScalePulseTurnsAtItsLimits()
    {
        var pulse = Add<ScalePulse>();
        pulse.MinScale = 1;
        pulse.MaxScale = 2;
        pulse.Speed = 5;
        // Records 300 frames of scale. They must show a rise to 2, a fall to 1 and a second rise,
        // in that order; top > 0 means the first frame is not yet at 2.
        var scales = Enumerable.Range(0, 300).Select(_ =>
        {
            Host.Frame();
            return pulse.transform.localScale.x;
        }).ToList();
        var top = scales.FindIndex(s => s >= 2);
        var bottom = scales.FindIndex(top, s => s <= 1);
        Assert.True(top > 0 && bottom > top && scales.FindIndex(bottom, s => s >= 2) > bottom);
    }

    [Fact]
    public void PlayerSpeedCanBeRaisedImpelledAndHalved()
    {
        var player = Add<PlayerController>("Player");
        player.MaxVelocity = new Vector2(100, 100);
        // On a fresh player, IncreaseSpeed(3) must return 3, the impulse of 8 shows as (8, 0)
        // after one frame, and halving gives (4, 0).
        Assert.Equal(3, player.IncreaseSpeed(3));
        player.SpeedImpulse(8);
        Host.Frame();
        Assert.Equal(new Vector2(8, 0), player.GetVelocity());
        player.HalveVelocity();
        Assert.Equal(new Vector2(4, 0), player.GetVelocity());
    }
}
