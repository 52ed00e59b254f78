/*
 * Draws a star field using a particle system whose particles are placed by hand instead of
 * emitted. Each frame the stars shift opposite to this object's movement, scaled by their size, so
 * bigger stars move faster. Any star that leaves the circle of Radius around Offset is put back on
 * its rim.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraOrtographicStarfield3D : MonoBehaviour
{
    public float Radius = 10f;
    public float Depth = 5f;
    public int Density = 100;
    public float MinSize = 0.1f;
    public float MaxSize = 0.2f;
    public float Speed = 1f;

    public Vector3 Offset;
    public Material ParticleMaterial;

    private ParticleSystem.Particle[] _particles;
    private ParticleSystem _psystem;
    private Vector2 _cameraPosition;
    private Vector2 _lastCameraPosition;

    private void Awake()
    {
        // Emission and shape are turned off, so the system shows only the particles passed to
        // SetParticles.
        _psystem = gameObject.AddComponent<ParticleSystem>();
        _psystem.playOnAwake = false;
        _psystem.loop = false;
        var emission = _psystem.emission;
        emission.enabled = false;
        var shapeModule = _psystem.shape;
        shapeModule.enabled = false;

        var psr = (ParticleSystemRenderer)_psystem.GetComponent<Renderer>();
        psr.material = ParticleMaterial;
        psr.sortMode = ParticleSystemSortMode.Distance;
    }

    private void Start()
    {
        _psystem.Stop();
    }

    private void Update()
    {
        _cameraPosition = transform.position;
        
        // Stars are created on the first Update, and again after Reset clears the array.
        if (_particles == null)
            GenerateParticles();
        
        var offset = _lastCameraPosition - _cameraPosition;
        for (int i = 0; i < Density; i++)
        {
            // Example: the camera moves +0.1 in x over a 0.016 s frame; a star of size 0.2 with
            // Depth 5 and Speed 1 moves -0.1 × 0.016 × 0.2 × 5 = -0.0016.
            _particles[i].position += (Vector3)offset * Time.deltaTime * _particles[i].startSize * Depth * Speed;

            if ((_particles[i].position - Offset).sqrMagnitude > Radius * Radius)
            {
                // A normalized direction times Radius puts the respawned star exactly on the rim
                // rather than somewhere inside.
                _particles[i].position = Random.insideUnitCircle.normalized * Radius;
                _particles[i].position += Offset;
            }
        }

        _psystem.SetParticles(_particles, Density);

        _lastCameraPosition = _cameraPosition;
    }

    private void GenerateParticles()
    {
        _particles = new ParticleSystem.Particle[Density];
        // Matching the last position to the current one makes the first frame's offset zero, so
        // new stars don't jump.
        _lastCameraPosition = _cameraPosition;

        for (int i = 0; i < Density; i++)
        {
            _particles[i].position = (Vector3)Random.insideUnitCircle * Radius;
            _particles[i].position += Offset;
            _particles[i].startColor = Color.white;
            _particles[i].startSize = Random.Range(MinSize, MaxSize);            
        }
    }

    /// <summary>
    /// Clearing the array makes the next Update rebuild every star from the current settings.
    /// </summary>
    private void Reset()
    {
        _particles = null;
        _lastCameraPosition = Vector2.zero;
    }
}
