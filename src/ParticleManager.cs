/*
 * Finds four particle systems by object name in Awake, so those objects must exist in the scene,
 * and emits bursts from them on request. Each Emit method moves the single system of its kind to
 * the given position, turns it, and emits the given number of particles.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    private ParticleSystem _bloodParticleSystem;
    private ParticleSystem _groundParticleSystem;
    private ParticleSystem _bicycleCollisionParticleSystem;
    private ParticleSystem _lineDrawParticleSystem;

    private void Awake()
    {
        _bloodParticleSystem = GameObject.Find("BloodParticleSystem").GetComponent<ParticleSystem>();
        _groundParticleSystem = GameObject.Find("GroundParticleSystem").GetComponent<ParticleSystem>();
        _bicycleCollisionParticleSystem = GameObject.Find("BicycleCollisionParticleSystem").GetComponent<ParticleSystem>();
        _lineDrawParticleSystem = GameObject.Find("LineDrawParticleSystem").GetComponent<ParticleSystem>();
    }

    public void EmitBlood(Vector3 position, Vector3 direction, int amount)
    {
        _bloodParticleSystem.transform.position = position;
        // direction is read as Euler angles in degrees, not as a direction vector: (0, 0, 90)
        // turns the emitter 90° about z.
        _bloodParticleSystem.transform.rotation = Quaternion.Euler(direction);
        _bloodParticleSystem.Emit(amount);
    }

    public void EmitGroundParticles(Vector3 position, Vector3 direction, int amount)
    {
        _groundParticleSystem.transform.position = position;
        _groundParticleSystem.transform.rotation = Quaternion.Euler(direction);
        _groundParticleSystem.Emit(amount);
    }

    public void EmitBicycleCollision(Vector3 position, Vector3 direction, int amount)
    {
        _bicycleCollisionParticleSystem.transform.position = position;
        _bicycleCollisionParticleSystem.transform.rotation = Quaternion.Euler(direction);
        _bicycleCollisionParticleSystem.Emit(amount);
    }

    public void EmitLineDrawParticles(Vector3 position, int amount)
    {
        // The line-draw system keeps whatever rotation it already had.
        _lineDrawParticleSystem.transform.position = position;
        _lineDrawParticleSystem.Emit(amount);
    }
}
