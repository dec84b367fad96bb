/*
 * Plays the slice clip at index i as a one-shot on the assigned source.
 */
using UnityEngine;

public class SplittingSounds : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] slices;

    public void Slice(int i)
    {
        source.PlayOneShot(slices[i]);
    }
}
