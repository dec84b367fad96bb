/*
 * Plays a random clip from clips as a one-shot, with pitch and volume drawn around the levels
 * captured in Awake.
 */
using UnityEngine;

public class MultiAudioSource : MonoBehaviour
{
    [SerializeField] private AudioSource source;
    public AudioClip[] clips;
    private float basePitch;
    private float baseVolume;
    public float pitchRange;
    public float volumeRange;

    void Awake()
    {
        basePitch = source.pitch;
        baseVolume = source.volume;
    }

    public void PlayOneShot()
    {
        int randomTrack = Random.Range(0, clips.Length);
        // A base pitch of 1 with a pitchRange of 0.1 gives a pitch from 0.9 to 1.1. The values
        // stay on the source until the next call.
        source.pitch = Random.Range(basePitch - pitchRange, basePitch + pitchRange);
        source.volume = Random.Range(baseVolume - volumeRange, baseVolume + volumeRange);
        source.PlayOneShot(clips[randomTrack]);
    }
}
