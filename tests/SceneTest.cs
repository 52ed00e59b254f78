/*
 * Base for the test classes. The constructor resets the static Host and seeds Random with 7 before
 * each test, and the helpers wrap scene loading, pointer input and contact messages and read
 * results back from the game's objects. Tests run one at a time because they share static engine
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty engine; the helpers play the host's part on the game's scene.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        Random.InitState(7);
    }

    protected static void LoadGame()
    {
        Host.Scenes.Add(GameScene.Build);
        Host.Load(0);
        Host.Frame();
    }

    /// <summary>Touches (which starts the run), drags right for the given frames and lifts; returns the line.</summary>
    protected static EdgeCollider2D Draw(int frames)
    {
        // Runs frames + 1 pointer-down frames, 10 pixels apart from x 300, then lifts for one
        // frame; Draw(2) touches at 300, 310 and 320.
        for (var i = 0; i <= frames; i++)
        {
            Host.Pointer(true, new Vector2(300 + 10 * i, 100));
            Host.Frame();
        }
        Host.Pointer(false, Vector2.zero);
        Host.Frame();
        return Object.FindObjectOfType<LineRenderer>().GetComponent<EdgeCollider2D>();
    }

    protected static void Hit(GameObject receiver, GameObject other, Vector2 relativeVelocity)
    {
        // The contact point is the other object's position.
        receiver.SendMessage("OnCollisionEnter2D", new Collision2D(other.GetComponent<Collider2D>(), relativeVelocity, other.transform.position));
    }

    protected static GameManager.GameState State() => GameScene.State();

    protected static Transform Gui(string name) => Object.FindObjectOfType<GUIManager>().transform.FindChild(name);
    protected static string GameOverScore => Gui("GameOverPanel").FindChild("GameOverScoreText").GetComponent<Text>().text;
    protected static int Particles(string name) => GameObject.Find(name).GetComponent<ParticleSystem>().particleCount;
    protected static AudioSource[] Audio => Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>();
    /// <summary>
    /// Only active gates, ordered left to right.
    /// </summary>
    protected static GameObject[] Gates => Object.FindObjectsOfType<GateIndicator>().Select(g => g.gameObject).OrderBy(g => g.transform.position.x).ToArray();

    protected static T Add<T>(string name = "Object") where T : Component => new GameObject(name).AddComponent<T>();
}
