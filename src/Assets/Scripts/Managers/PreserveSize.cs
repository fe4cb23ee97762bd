using UnityEngine;

public class PreserveSize : MonoBehaviour {

	private float startSize;

	// Use this for initialization
	void Start () {
		startSize = gameObject.transform.localScale.x;	
	}
	
	// Update is called once per frame
	void Update () {
		// Scales with camera zoom: startSize 1 at orthographic size 16 gives 2.
		gameObject.transform.localScale = new Vector3 (startSize * Camera.main.orthographicSize/8, startSize * Camera.main.orthographicSize/8, startSize * Camera.main.orthographicSize/8);
	}
}
