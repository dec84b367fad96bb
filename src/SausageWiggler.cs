using UnityEngine;

public class SausageWiggler : MonoBehaviour
{
    public Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        // A random offset and a speed within 15 percent keep copies out of sync.
        anim.SetFloat("Offset", Random.Range(0, 1.0f));
        anim.SetFloat("Speed", Random.Range(0.85f, 1.15f));
    }
}
