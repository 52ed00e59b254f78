using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Does the host's part for one run: builds scene 0, drives the frames with scripted touches, reports
/// the contacts that the physics engine would, and prints what the scripts did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The generator is seeded before the scene is built, so the pooler's random choices and
        // the printed run repeat every time.
        Random.InitState(1);
        Host.Scenes.Add(GameScene.Build);
        Host.Load(0);
        Host.Frame();
        Report("menu shows");

        // A touch begins the run; dragging right draws a line under the rider.
        for (var i = 0; i <= 20; i++)
        {
            // This draws 21 points from x 200 to 600 pixels. The camera is 480 pixels tall with
            // orthographic size 5, so one pixel is 10/480 world units, and y 120 lies 2.5 units
            // below the camera centre.
            Host.Pointer(true, new Vector2(200 + i * 20, 120));
            Host.Frame();
        }
        Host.Pointer(false, new Vector2(600, 120));
        Host.Frame();
        Report("touch and drag");

        var player = GameObject.Find("Player");
        var line = Object.FindObjectOfType<EdgeCollider2D>();
        var wheel = GameObject.Find("RWheel");
        var passed = 0;
        // The loop runs until two gates are counted. If the rider never passes a trigger's x, it
        // never ends.
        while (passed < 2)
        {
            // The line lies under the rider and its rear wheel.
            player.SendMessage("OnTriggerStay2D", line);
            wheel.SendMessage("OnCollisionStay2D", new Collision2D(line, Vector2.zero, wheel.transform.position));
            Host.Frame();
            var x = player.transform.position.x;
            // Renaming the trigger object to Passed marks it, so each gate is counted once.
            // Setting name on a component renames its GameObject.
            foreach (var gate in Object.FindObjectsOfType<TriggerDetector>().Where(t => t.transform.position.x <= x && t.name != "Passed"))
            {
                gate.name = "Passed";
                gate.gameObject.SendMessage("OnTriggerEnter2D", wheel.GetComponent<Collider2D>());
                passed++;
                Report($"gate {passed} passed");
            }
        }

        // The next gate's saw hits the rider's head.
        var head = GameObject.Find("Head");
        // The saw with the greatest x is taken to belong to the next gate ahead of the rider.
        var saw = Object.FindObjectsOfType<RotateRigidbody2D>().OrderBy(s => s.transform.position.x).Last();
        var velocity = player.GetComponent<Rigidbody2D>().velocity;
        // The rider's velocity is passed as the relative velocity, with the saw's own motion left
        // out.
        saw.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(head.GetComponent<Collider2D>(), velocity, head.transform.position));
        Host.Frame();
        Report("saw hits head");

        // A tap at the screen centre, pressed on one frame and released on the next.
        Host.Pointer(true, new Vector2(400, 240));
        Host.Frame();
        Host.Pointer(false, new Vector2(400, 240));
        Host.Frame();
        Report("tap restarts");
    }

    static void Report(string step)
    {
        var state = GameScene.State();
        var gui = Object.FindObjectOfType<GUIManager>().transform;
        // A text that was never set prints as "-".
        string Text(Transform t, string name) => t.FindChild(name).GetComponent<Text>().text ?? "-";
        bool Shown(string name) => gui.FindChild(name).gameObject.activeSelf;
        var line = Object.FindObjectOfType<LineRenderer>();
        var particles = Object.FindObjectOfType<ParticleManager>().gameObject.GetComponentsInChildren<ParticleSystem>()
            .Select(p => $"{p.name.Replace("ParticleSystem", "")} {p.particleCount}");
        // The first AudioSource is read for one-shots and the second for riding, so this depends
        // on the order in which AudioManager adds them.
        var audio = Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>();
        Console.WriteLine($"{step,-16} state {state}, menu {Shown("MainMenuPanel")}, score {Text(gui, "ScoreText")}" +
            $" (shown {Shown("ScoreText")}), game over {Shown("GameOverPanel")} with {Text(gui.FindChild("GameOverPanel"), "GameOverScoreText")}," +
            $" rider x {GameObject.Find("Player")?.transform.position.x ?? 0:0.0}, gates {Object.FindObjectsOfType<TriggerDetector>().Length}," +
            $" line points {line?.positionCount ?? 0}, particles [{string.Join(", ", particles)}]," +
            $" sounds [{string.Join(", ", audio[0].OneShots.Select(c => c.name))}], riding {audio[1].isPlaying}");
    }
}
