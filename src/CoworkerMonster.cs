/*
 * An enemy that stays still until a ray from one unit above it reaches an object tagged Player,
 * then plays a siren and chases the player with its NavMeshAgent. While chasing, it alternates
 * between regular and fast speed on a timer. On each switch it scales a noise volume and the
 * charcoal effect's paper strength and jitter by how close the player is. Touching the player
 * switches from the chase character to the tunnel character, disables this object and restores the
 * effect settings captured in Start.
 */
using UnityEngine;
using UnityEngine.AI;

public class CoworkerMonster : MonoBehaviour
{
    public Transform player;
    public NavMeshAgent nav;
    public Animator anim;
    public LayerMask castLayers;
    private bool activated;
    private float speedRegular;
    public float speedFast;
    public float speedChangeDelayMin = 2;
    public float speedChangeDelayMax = 2.5f;
    public Charcoal_StepByStep charcoalFX;
    private float lastSpeedChangeTime;
    private float speedChangeDelay;

    public AudioSource noise;
    public CharacterInstance chase;
    public CharacterInstance tunnel;
    public AudioSource siren;

    private float baseJitterRate;
    private float basePaperStrength;

    private void Start()
    {
        // Setting the destination to its own position keeps the agent in place until activation.
        nav.destination = transform.position;
        anim.SetTrigger("Monster");
        speedRegular = nav.speed;
        baseJitterRate = charcoalFX.jitterRate;
        basePaperStrength = charcoalFX.paperStrength;
    }

    private void Update()
    {
        // The two Vector3.up terms cancel, so diff is just the player's position minus the
        // monster's; the ray below starts one unit up but aims along this same vector.
        Vector3 diff = player.position + Vector3.up - (transform.position + Vector3.up);
        if (activated)
        {
            diff.y = 0;
            anim.transform.forward = diff;
            nav.destination = player.position;

            if (Time.time > lastSpeedChangeTime + speedChangeDelay)
            {
                // t is 0 at 10 or more units and rises linearly to 1 at contact. At 5 units, t is
                // 0.5: noise volume is 0.25, paper strength is base plus 1, and the jitter rate is
                // base divided by 2.5. These values change only when the speed switches, not every
                // frame.
                float t = Mathf.Clamp01((10 - diff.magnitude) / 10f);
                noise.volume = Mathf.Pow(t, 2);
                charcoalFX.paperStrength = basePaperStrength + Mathf.Pow(t, 2) * 4;
                charcoalFX.jitterRate = baseJitterRate * (1 / ((t * 3) + 1));

                lastSpeedChangeTime = Time.time;
                // The exact comparison holds because nav.speed is only ever assigned speedRegular
                // or speedFast here. Fast bursts last 0.5 seconds, while regular spells last a
                // random time between the min and max delays.
                if (nav.speed == speedRegular)
                {
                    anim.speed = 2.5f;
                    nav.speed = speedFast;
                    speedChangeDelay = 0.5f;
                }
                else
                {
                    anim.speed = 1;
                    nav.speed = speedRegular;
                    speedChangeDelay = Random.Range(speedChangeDelayMin, speedChangeDelayMax);
                }
            }
        }
        else
        {
            RaycastHit hit;
            // The ray reaches 100 units and tests only castLayers, so any object on those layers
            // in between blocks activation.
            if (Physics.Raycast(transform.position + Vector3.up, diff, out hit, 100, castLayers))
            {
                Debug.DrawLine(transform.position, hit.point, Color.red);
                if (hit.collider.gameObject.CompareTag("Player"))
                {
                    activated = true;
                    lastSpeedChangeTime = Time.time;
                    speedChangeDelay = Random.Range(speedChangeDelayMin, speedChangeDelayMax);

                    siren.Play();
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            chase.RequestCharacterSwitch(tunnel);
            gameObject.SetActive(false);
            noise.volume = 0;
            // The charcoal component keeps the last values Update gave it, so they are put back to
            // the baseline captured in Start.
            charcoalFX.paperStrength = basePaperStrength;
            charcoalFX.jitterRate = baseJitterRate;
        }
    }
}
