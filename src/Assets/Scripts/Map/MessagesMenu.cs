using UnityEngine;

/// <summary>
/// Both callbacks are empty; the component has no behaviour yet.
/// </summary>
public class MessagesMenu : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
