/*
 * Plays game sounds through two audio sources: the required one plays one-shot clips, and a second
 * one added in Awake loops the riding clip. Flags make the riding loop and the game-over sound
 * ignore repeated requests, so callers may call them every frame.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{

    public AudioClip BicycleRiding;
    public AudioClip BicycleSawCollide;
    public AudioClip[] BloodEffects;
    public AudioClip GateHit;
    public AudioClip HeadImpact;
    public AudioClip GameOver;

    private AudioSource _audio;
    private AudioSource _rideAudio;
    private bool _groundPlaying = false;
    private bool _gameOverPlayed = false;

    private void Awake()
    {
        _audio = GetComponent<AudioSource>();
        _rideAudio = gameObject.AddComponent<AudioSource>();
        _rideAudio.playOnAwake = false;
        _rideAudio.clip = BicycleRiding;
        _rideAudio.loop = true;
    }

    /// <summary>
    /// Only a change of state touches the looping source, so calling this each frame with the same
    /// value neither restarts nor re-stops the clip.
    /// </summary>
    public void PlayBicycleRiding(bool enabled)
    {
        if (enabled)
        {
            if (_groundPlaying)
                return;
            
            _rideAudio.Play();
            _groundPlaying = true;
        }
        else
        {
            if (!_groundPlaying)
                return;
            
            _rideAudio.Stop();
            _groundPlaying = false;
        }
    }

    public void PlayBicycleSawCollide()
    {
        _audio.PlayOneShot(BicycleSawCollide);
    }

    public void PlayRandomBloodEffect()
    {
        // Unity's integer Range excludes its upper bound, so any clip can be picked; BloodEffects
        // must hold at least one clip.
        var index = Random.Range(0, BloodEffects.Length);
        _audio.PlayOneShot(BloodEffects[index]);
    }

    public void PlayGateHit()
    {
        _audio.PlayOneShot(GateHit);
    }

    public void PlayHeadImpact()
    {
        _audio.PlayOneShot(HeadImpact);
    }

    public void PlayGameOver()
    {
        // Game over sounds once for this component's lifetime, because nothing resets the flag.
        if (_gameOverPlayed)
            return;
        
        _audio.PlayOneShot(GameOver);
        _gameOverPlayed = true;
    }
}
