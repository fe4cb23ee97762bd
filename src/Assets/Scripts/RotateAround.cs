using UnityEngine;

public class RotateAround : MonoBehaviour
{
	public float speed;

	// Update is called once per frame
	void Update ()
	{
		// Speed is degrees per frame about Z, so the turn rate follows the frame rate.
		transform.Rotate (new Vector3 (0, 0, 1), speed);
	}
}
