/*
 * Scales a background audio source's volume every frame by a reverb area's audibility value, using
 * the volume read in Awake as the reference level.
 */
using UnityEngine;

public class Ambiance : MonoBehaviour
{
    public AudioReverbArea area;
    public AudioSource bgClip;
    private float baseVolume;

    void Awake()
    {
        if (bgClip == null)
            bgClip = GetComponent<AudioSource>();
        if (area == null)
            area = GetComponent<AudioReverbArea>();

        baseVolume = bgClip.volume;
    }

    // Update is called once per frame
    void Update()
    {
        bgClip.volume = baseVolume * area.data.audibility;
    }
}
