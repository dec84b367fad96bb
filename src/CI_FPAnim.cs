/*
 * A character driven by an Animator rather than by input. The camera follows a head transform.
 * While active, the face shows a first-person material, and the previous material is put back on
 * deactivation.
 */
using UnityEngine;

public class CI_FPAnim : CharacterInstance
{
    public Transform headPose;
    public Animator anim;
    public Renderer face;
    public Material fpFace;
    private Material baseFace;

    public void MoveToMark(Transform tf)
    {
        anim.transform.position = tf.position;
        // baseFace is recorded only here, so OnDeactivate restores whatever material was current
        // at the last MoveToMark call.
        baseFace = face.material;
    }

    public void LookAtMark(Transform tf)
    {

        Vector3 lookAt = tf.position - transform.position;
        // Flattening y keeps the model upright, so it turns only around the vertical axis.
        lookAt.y = 0;

        anim.transform.forward = lookAt;
    }

    public override void GetCameraPose(out Vector3 position, out Quaternion rotation, CharacterInput input)
    {
        position = headPose.position;
        rotation = headPose.rotation;
    }

    public override void OnActivate()
    {
        anim.gameObject.SetActive(true);
        face.material = fpFace;
        base.OnActivate();
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        face.material = baseFace;
    }

    public override void RequestCharacterSwitch(CharacterInstance newCharacter)
    {
        Debug.Log("Requested Switch");

        base.RequestCharacterSwitch(newCharacter);
    }
}
