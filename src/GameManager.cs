/*
 * Runs one round of the game as a three-state machine: the menu waits for a first touch, play
 * spawns pooled gates ahead of the rider and counts the ones passed, and death waits for a click
 * to reload scene 0. Scene objects are looked up once in Awake and Start and wired to collision
 * and trigger events, so saws, ragdoll hits, the boundary and stalling all lead to GameOver.
 * GameOver is the only place that sets the death state, and it guards against running twice.
 * Update also switches the riding sound and emits line-drawing particles every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

    public enum GameState { Menu, Game, Death };

    /// <summary>
    /// Starts as Menu, the enum's default value.
    /// </summary>
    GameState _currentState;

    PlayerController _player;
    LineRendererDrawer _path;
    CameraController _camera;
    GUIManager _gui;
    CollisionDetector _boundary;
    StochasticObjectPooler _pooler;
    DestroyableJoint[] _bodyJoints;
    ParticleManager _particles;
    CollisionDetector _rearWheel;
    CollisionDetector _frontWheel;
    AudioManager _audio;

    int _score = 0;

    /// <summary>
    /// _prevDistance is the furthest x the player has reached; _acc is the number of seconds since
    /// that value last grew.
    /// </summary>
    float _prevDistance = 0;
    float _acc = 0;

    /// <summary>
    /// Gates are spaced 30 units apart along x; _spawnCount is the index of the next gate to place,
    /// so the first one lands at x = 30.
    /// </summary>
    float _gateDistance = 30f;
    int _spawnCount = 1;

    private readonly Vector2[] _relativeSpawnPositions =
    {
        new Vector2(1, 2),
        new Vector2(2, 2),
        new Vector2(1, 1),
        new Vector2(2, 1),
        new Vector2(1, 0),
        new Vector2(2, 0),
        new Vector2(1, -1),
        new Vector2(2, -1),
        new Vector2(1, -2),
        new Vector2(2, -2)
    };

    void Awake()
    {
        _player = FindObjectOfType<PlayerController>();
        _path = FindObjectOfType<LineRendererDrawer>();
        _camera = FindObjectOfType<CameraController>();
        _gui = FindObjectOfType<GUIManager>();
        _boundary = GameObject.Find("Boundary").GetComponent<CollisionDetector>();
        _bodyJoints = FindObjectsOfType<DestroyableJoint>();
        _pooler = FindObjectOfType<StochasticObjectPooler>();
        _particles = FindObjectOfType<ParticleManager>();
        _rearWheel = GameObject.Find("RWheel").GetComponent<CollisionDetector>();
        _frontWheel = GameObject.Find("FWheel").GetComponent<CollisionDetector>();
        _audio = FindObjectOfType<AudioManager>();

        // Every collision detector under Ragdoll ends the round through PlayerCollision; if the
        // Ragdoll, Boundary, RWheel or FWheel object is absent, Find returns null and the lookup
        // throws.
        var detectors = GameObject.Find("Ragdoll").GetComponentsInChildren<CollisionDetector>();
        foreach(var d in detectors)
        {
            d.OnCollisionEnter += PlayerCollision;
        }
    }

    void Start()
    {
        _boundary.OnCollisionEnter += BoundaryCollision;
        
        var rb = GameObject.Find("Player").GetComponentsInChildren<Rigidbody2D>();

        foreach(var b in rb)
        {
            // Every player rigidbody except the two wheels and the head has its local centre of
            // mass moved 0.2 units down.
            if (b.gameObject.name == "RWheel" || 
                b.gameObject.name == "FWheel" ||
                b.gameObject.name == "Head") continue;

            b.centerOfMass = new Vector2(b.centerOfMass.x, b.centerOfMass.y - .2f);
        }

        // The player stays inactive until the first touch in the menu, but its x is still read
        // below as the starting progress mark.
        _player.gameObject.SetActive(false);
        _rearWheel.OnCollisionStay += EmitGroundParticles;
        _frontWheel.OnCollisionStay += EmitGroundParticles;

        _gui.SetScoreTextActive(false);
        _gui.SetGameOverActive(false);

        _prevDistance = _player.transform.position.x;

        AdManager.ShowEveryFifth();

        Application.targetFrameRate = 60;
    }

    void Update()
    {
        switch (_currentState)
        {
            case GameState.Menu:

                if(Input.touchCount > 0)
                {
                    // Only the frame a touch begins starts the round, so holding a finger does
                    // nothing more.
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        _gui.SetScoreTextActive(true);
                        _gui.SetMainMenuActive(false);
                        _player.gameObject.SetActive(true);
                        _currentState = GameState.Game;
                    }
                }
                break;

            case GameState.Game:
                var p = _player.transform.position.x;
                // Keeps gates placed up to three spacings ahead, at most one per frame: at p = 0
                // the check 3 > 1 places gates at x = 30 and then 60 on two frames, then 3 > 3
                // stops; once p reaches 30 the left side becomes 4 and a gate goes to x = 90.
                if ((int)(p / _gateDistance) + 3 > _spawnCount)
                {
                    // The pooler returns an inactive instance or a new one, so it is activated and
                    // moved here before use.
                    var go = _pooler.GetRandomPooledObject();
                    go.SetActive(true);
                    go.transform.position = Vector2.right * _spawnCount * _gateDistance;
                    // GatePassed unsubscribes itself; the saw handler is assigned, so a reused gate
                    // still holds it once.
                    go.GetComponentInChildren<TriggerDetector>().OnTriggerEnter += GatePassed;
                    var c = go.GetComponentsInChildren<CollisionDetector>();
                    foreach (var d in c)
                    {
                        d.OnCollisionEnter = SawCollision;
                    }
                    _spawnCount++;
                }
                break;

            case GameState.Death:
                if(Input.GetMouseButtonDown(0))
                {
                    // Reloading scene 0 recreates the scene, so score, state and spawn count start
                    // over.
                    SceneManager.LoadScene(0);
                }
                break;
        }

        // The riding sound plays only while the player is alive and grounded.
        if(_currentState != GameState.Death)
        {
            if(_player.IsGrounded())
            {
                _audio.PlayBicycleRiding(true);
            }
            else
            {
                _audio.PlayBicycleRiding(false);
            }
        }
        else
        {
            _audio.PlayBicycleRiding(false);
        }

        if(_currentState == GameState.Game)
        {
            // Any forward progress resets the stall timer; more than 2 seconds without passing
            // _prevDistance ends the round with the game-over sound.
            if (_player.transform.position.x > _prevDistance)
            {
                _acc = 0;
                _prevDistance = _player.transform.position.x;
            }
            else if (_acc > 2.0f && _currentState != GameState.Death)
            {
                _audio.PlayGameOver();
                GameOver();
            }
            _acc += Time.deltaTime;
        }
        if (_path.IsDrawing)
        {
            // While a line is being drawn, one particle is emitted per frame at its previous
            // point.
            _particles.EmitLineDrawParticles(_path.GetPreviousPoint(), 1);
        }

    }

    public void SawCollision(GameObject sender, Collision2D collision)
    {
        // The impulse has size 5 and points against the relative velocity of the hit.
        var dir = collision.relativeVelocity.normalized;
        dir *= -5f;

        collision.rigidbody.AddForce(dir, ForceMode2D.Impulse);

        // Hits on layer 11 or layer 8 both lose their Joint2D, if any, and get their own particles
        // and sound; any other layer only gets the impulse before the round ends.
        if (collision.collider.gameObject.layer == 11)
        {
            var joint = collision.collider.GetComponent<Joint2D>();
            if (joint != null)
            {
                Destroy(joint);
            }
            // The cast binds before the multiply: a relative speed of 3.7 gives (int)3.7 * 2 = 6
            // particles.
            _particles.EmitBicycleCollision(collision.contacts[0].point, -dir, (int)collision.relativeVelocity.magnitude * 2);
            _audio.PlayBicycleSawCollide();
        }
        else if (collision.collider.gameObject.layer == 8)
        {
            var joint = collision.collider.GetComponent<Joint2D>();
            if (joint != null)
            {
                Destroy(joint);
            }

            _particles.EmitBlood(collision.contacts[0].point, -dir, (int)collision.relativeVelocity.magnitude);
            _audio.PlayRandomBloodEffect();
        }

        GameOver();
    }

    public void PlayerCollision(GameObject sender, Collision2D collision)
    {
        _particles.EmitBlood(collision.contacts[0].point, Vector3.zero, 5);
        _audio.PlayHeadImpact();
        GameOver();
    }

    public void BoundaryCollision(GameObject sender, Collision2D collision)
    {
        _audio.PlayGameOver();
        GameOver();
    }

    private void GameOver()
    {
        // Several handlers can fire in the same frame, so everything after this guard runs once
        // per round.
        if (_currentState == GameState.Death) return;

        foreach(var joint in _bodyJoints)
        {
            // Joints already broken are skipped, so each one is destroyed once.
            if (joint.Destroyed) continue;
            joint.Destroy();
        }

        _currentState = GameState.Death;

        _gui.SetGameOverActive(true);
        _gui.SetGameOverScore(_score);
        _gui.SetScoreTextActive(false);

        // Stops the player's drive force and velocity clamping; the GameObject itself stays
        // active.
        _player.SetActive(false);

        _camera.StopFollow();

        // Removes the component that enforces a minimum horizontal speed, so the body can slow
        // down freely.
        Destroy(FindObjectOfType<VerticalVelocityLimit2D>());

        // All ragdoll colliders are switched on so the falling body collides.
        var colliders = GameObject.Find("Ragdoll").GetComponentsInChildren<Collider2D>();
        foreach(var c in colliders)
        {
            c.enabled = true;
        }
    }

    private void GatePassed(GameObject sender)
    {
        // Gates touched after death add nothing to the score.
        if(_currentState == GameState.Game)
        {
            _score++;
            _gui.SetScore(_score);

            // Unsubscribing scores each placed gate once; Update subscribes again when the gate is
            // reused.
            sender.GetComponent<TriggerDetector>().OnTriggerEnter -= GatePassed;

            _audio.PlayGateHit();
        }
    }

    private void EmitGroundParticles(GameObject sender, Collision2D collision)
    {
        // Ground particles start 0.1 units above the wheel's first contact point.
        _particles.EmitGroundParticles(collision.contacts[0].point + (Vector2.up / 10), new Vector3(-30, -90, 0), 1);
    }
}
