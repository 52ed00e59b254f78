// Stand-in for the Unity engine's built-in components that src/ calls. Rigidbody2D turns forces into
// velocity and velocity into position on each fixed step, with a mass of 1; there is no gravity,
// no collision and no contact detection, so the host reports contacts. The camera is orthographic
// and unrotated. Nothing is drawn and nothing sounds: renderers, particle systems, line renderers
// and audio sources keep what they are told so that a run can show it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 centerOfMass;
        float _rotation;
        Vector2 _force;
        Vector2 _impulse;
        float? _moveRotation;

        /// <summary>Degrees about z, not wrapped; setting it turns the transform.</summary>
        public float rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
                transform.eulerAngles = new Vector3(0, 0, value);
            }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) _impulse += force;
            else _force += force;
        }

        public void MoveRotation(float angle) => _moveRotation = angle;

        internal void Step(float dt)
        {
            velocity += _force * dt + _impulse;
            _force = _impulse = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            if (_moveRotation != null) rotation = _moveRotation.Value;
            _moveRotation = null;
        }
    }

    /// <summary>A collider of no particular shape: the host decides what touches it.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { Vector2.zero, Vector2.zero };
    }

    public class Joint2D : Behaviour
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>A contact as the host reports it: the other collider, its speed relative to the receiver, and where.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider, Vector2 relativeVelocity, Vector2 point)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public Collider2D collider { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
        /// <summary>
        /// Only the collider's own object is searched here. In Unity, a collision's rigidbody is
        /// the one the collider is attached to, which may sit on a parent.
        /// </summary>
        public Rigidbody2D rigidbody => collider.GetComponent<Rigidbody2D>();
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    /// <summary>
    /// Camera.main here returns the first enabled camera and checks no tag. Unity's returns the
    /// first enabled camera tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 480;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var unit = 2 * orthographicSize / pixelHeight;
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 offset) => _offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var o) ? o : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material _material;

        public Material material
        {
            get { return _material ??= new Material(); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public int numCapVertices;
        public int numCornerVertices;
        public float startWidth = 1;
        public float endWidth = 1;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public enum ParticleSystemSortMode { None, Distance }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemSortMode sortMode;
    }

    /// <summary>Particles live until they are replaced; Emit places them at the system's position.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color startColor;
            public float startSize;
        }

        public struct EmissionModule
        {
            internal ParticleSystem System;

            public bool enabled
            {
                get { return System._emission; }
                set { System._emission = value; }
            }
        }

        public struct ShapeModule
        {
            internal ParticleSystem System;

            public bool enabled
            {
                get { return System._shape; }
                set { System._shape = value; }
            }
        }

        [NonSerialized]
        List<Particle> _particles = new List<Particle>();
        bool _emission = true;
        bool _shape = true;
        public bool playOnAwake = true;
        public bool loop = true;

        public EmissionModule emission => new EmissionModule { System = this };
        public ShapeModule shape => new ShapeModule { System = this };
        public bool isPlaying { get; private set; } = true;
        public int particleCount => _particles.Count;

        public void Stop() => isPlaying = false;

        public void Emit(int count)
        {
            for (var i = 0; i < count; i++) _particles.Add(new Particle { position = transform.position, startColor = Color.white, startSize = 1 });
        }

        public void SetParticles(Particle[] particles, int size) => _particles = particles.Take(size).ToList();

        public int GetParticles(Particle[] particles)
        {
            var n = Math.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, n);
            return n;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>Every clip that PlayOneShot was given, in order.</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
