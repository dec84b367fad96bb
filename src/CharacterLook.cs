/*
 * Yaw-and-pitch look. CamUpdate accumulates scaled look input into rotX and rotY, turns this
 * transform around local up for yaw, and turns vertLook for pitch. vertLook's world rotation is
 * exposed as the camera rotation. Sensitivity is one static value shared by all instances and
 * loaded from PlayerPrefs.
 */
using UnityEngine;

public class CharacterLook : MonoBehaviour
{
    public Transform vertLook;

    private static float sens;

    public float sensMod = 1;

    private float rotX;
    private float rotY;
    [SerializeField] private float maxXrot = 90;
    [SerializeField] private bool rotXClamped;
    [SerializeField] private bool rotYClamped = true;
    [SerializeField] private float maxYrot = 90;
    private Vector3 up;

    public Quaternion rotation { get { return vertLook.rotation; } }

    // Start is called before the first frame update
    void Start()
    {
        // Only the first instance to start loads the value, because after loading the static is
        // always nonzero.
        if (sens == 0) UpdateSens();
        // Yaw starts from the current heading relative to the parent (the world without one), so
        // the first CamUpdate doesn't snap.
        rotX = Vector3.SignedAngle(transform.parent != null ? transform.parent.forward : Vector3.forward, transform.forward, transform.up);
        up = transform.parent != null ? transform.parent.up : transform.up;
    }

    public void SetRotation(Vector3 forward)
    {
        transform.forward = forward;
        // Recomputes yaw from the new facing, so the next CamUpdate continues from it instead of
        // snapping back.
        rotX = Vector3.SignedAngle(transform.parent != null ? transform.parent.forward : Vector3.forward, transform.forward, transform.up);
    }

    public static void UpdateSens()
    {
        sens = PlayerPrefs.GetFloat("LookSens");
        // A missing or zero setting becomes 0.5 and is saved.
        if (sens == 0)
        {
            sens = 0.5f;
            PlayerPrefs.SetFloat("LookSens", sens);
        }
    }

    public void CamUpdate(CharacterInput input)
    {
        Vector2 aim = input.LookVector();

        // For example, sens 0.5 with sensMod 2 leaves the input at its original size.
        aim *= sens * sensMod;

        rotX += aim.x;
        if (rotXClamped) rotX = Mathf.Clamp(rotX, -maxXrot, maxXrot);
        rotY -= aim.y;
        if (rotYClamped) rotY = Mathf.Clamp(rotY, -maxYrot, maxYrot);

        transform.localRotation = Quaternion.AngleAxis(rotX, Vector3.up);
        // Only the pitch is replaced; vertLook keeps its current local yaw and roll.
        vertLook.localRotation = Quaternion.Euler(rotY, vertLook.localEulerAngles.y, vertLook.localEulerAngles.z);
    }
}
