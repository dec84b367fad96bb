/*
 * Crossfades between a muffled and a loud audio source. volume moves toward goalVolume, the loud
 * source gets that fraction of its starting level, and the muffled source gets the rest.
 * SprayMaggots only starts the particle system.
 */
using UnityEngine;

public class MaggotFX : MonoBehaviour
{
    public AudioSource muffled;
    public AudioSource loud;
    private float goalVolume;
    private float volume;
    public ParticleSystem maggotSystem;

    private float baseVolume;
    private float baseMuffledVolume;

    // Start is called before the first frame update
    void Start()
    {
        baseVolume = loud.volume;
        baseMuffledVolume = muffled.volume;
        volume = 0;
        loud.volume = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // At 4 units per second, going from 0 to a goal of 1 takes 0.25 seconds; at 0.5 both
        // sources play at half their base level.
        volume = Mathf.MoveTowards(volume, goalVolume, Time.deltaTime * 4);
        muffled.volume = (1 - volume) * baseMuffledVolume;
        loud.volume = volume * baseVolume;
    }

    public void SprayMaggots()
    {
        maggotSystem.Play();
    }

    public void UpdateGoalVolume(float f)
    {
        goalVolume = f;
    }
}
