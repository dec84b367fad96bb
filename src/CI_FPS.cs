/*
 * Runs one first-person step per frame through GetCameraPose, in the order interaction, look, then
 * movement. The movement result is written to the Rigidbody velocity, and the camera is placed at
 * the look pivot.
 */
using UnityEngine;

public class CI_FPS : CharacterInstance
{
    public CharacterMovement movement;
    public CharacterLook look;
    public CharacterInteraction interact;

    private Rigidbody rb;

    private Vector3 velocity;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    public override void GetCameraPose(out Vector3 position, out Quaternion rotation, CharacterInput input)
    {
        if (interact != null) interact.InteractUpdate(input);
        velocity = rb.velocity;

        look.CamUpdate(input);
        // Starts from one frame of gravity, then adds the velocity that MoveUpdate derives from
        // the current Rigidbody velocity.
        Vector3 newVelocity = movement.gravity * Time.deltaTime;

        newVelocity += movement.MoveUpdate(velocity, input);

        rb.velocity = newVelocity;

        position = look.vertLook.position;
        rotation = look.rotation;
    }

    public void MoveToMark(Transform tf)
    {
        transform.position = tf.position;
        look.SetRotation(tf.forward);
    }
}
