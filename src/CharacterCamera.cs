/*
 * Places the camera object at the pose that CI_Manager gives it each frame.
 */
using UnityEngine;

public class CharacterCamera : MonoBehaviour
{
    private Camera cam;

    public void UpdateTransform(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
    }
}
