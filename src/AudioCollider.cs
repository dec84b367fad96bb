/*
 * Bundles a collider and a reverb area into one value-type pair, set together by the constructor.
 */
using UnityEngine;
using UnityEngine.Audio;

public struct AudioCollider
{
    public AudioReverbArea area;
    public Collider collider;

    public AudioCollider(Collider c, AudioReverbArea a)
    {
        area = a; collider = c;
    }
}
