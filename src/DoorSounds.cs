/*
 * Plays the open or close clip as a one-shot on this object's required AudioSource, so a close can
 * overlap a still-playing open sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DoorSounds : MonoBehaviour
{
    private AudioSource source;
    public AudioClip open;
    public AudioClip close;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void Open()
    {
        source.PlayOneShot(open);
    }

    public void Close()
    {
        source.PlayOneShot(close);
    }
}
