/*
 * Turns the object toward the camera tagged MainCamera after each frame's movement, found once and
 * shared by every billboard through the static field.
 */
using UnityEngine;

public class billboard : MonoBehaviour
{
	public Vector3 freeRotation = Vector3.one;
	private Vector3 eangles = Vector3.zero;
	public static Transform cam;

	void Start()
	{
		if(cam==null)
		{
			cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Transform>();
		}
		
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		transform.LookAt(cam);
		transform.Rotate(0f,180f,0f);
		eangles = transform.eulerAngles;
		// A multiplier of 0 locks that Euler angle at 0, e.g. freeRotation (0,1,0) keeps only yaw.
		eangles.x *= freeRotation.x;
		eangles.y *= freeRotation.y;
		eangles.z *= freeRotation.z;
		transform.eulerAngles = eangles;
	}
}
