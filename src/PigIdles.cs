/*
 * Every 4 to 10 seconds, chosen anew each time, fires the animator's Action trigger with a random
 * ActionType from 0 to 3.
 */
using UnityEngine;

public class PigIdles : MonoBehaviour
{
    public Animator pigAnim;

    private float waitTime;
    private float lastTime;

    private void Start()
    {
        waitTime = Random.Range(4f, 10f);
    }

    void Update()
    {
        // lastTime starts at 0, so the first action comes once Time.time passes the first random
        // wait.
        if (Time.time > lastTime + waitTime)
        {
            pigAnim.SetTrigger("Action");
            pigAnim.SetInteger("ActionType", Random.Range(0, 4));
            lastTime = Time.time;
            waitTime = Random.Range(4f, 10f);
        }
    }
}
