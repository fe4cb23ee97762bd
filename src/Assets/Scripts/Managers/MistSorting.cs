/*
 * Shows exactly one of five mist objects, chosen by the player's level from GameManager, and sets
 * its mesh renderer's sorting order. Awake stores the instance in a static field, and Start runs
 * the check once.
 */
using UnityEngine;

public class MistSorting : MonoBehaviour {
	
	private MeshRenderer rend;
	public static MistSorting _instance;

	public GameObject mist1;
	public GameObject mist2;
	public GameObject mist3;
	public GameObject mist4;
	public GameObject mist5;


	void Awake() {
		_instance = this;
	}

	// Use this for initialization
	void Start () {

		CheckAndActivate ();
	}

	public void CheckAndActivate() {
		// Every mist is hidden first, so a repeat call leaves at most one active. A level outside
		// 1 to 5 leaves all five hidden.
		mist1.SetActive (false);
		mist2.SetActive (false);
		mist3.SetActive (false);
		mist4.SetActive (false);
		mist5.SetActive (false);

		if (GameManager.Instance.playerData.Level == 1) {
			mist1.SetActive (true);
			rend = mist1.GetComponent<MeshRenderer>();
			// Order 10 draws this mist above renderers in its sorting layer with a lower order.
			rend.sortingOrder = 10;
		}
		else if (GameManager.Instance.playerData.Level == 2) {
			mist2.SetActive (true);
			rend = mist2.GetComponent<MeshRenderer>();
			rend.sortingOrder = 10;
		}
		else if (GameManager.Instance.playerData.Level == 3) {
			mist3.SetActive (true);
			rend = mist3.GetComponent<MeshRenderer>();
			rend.sortingOrder = 10;
		}
		else if (GameManager.Instance.playerData.Level == 4) {
			mist4.SetActive (true);
			rend = mist4.GetComponent<MeshRenderer>();
			rend.sortingOrder = 10;
		}
		else if (GameManager.Instance.playerData.Level == 5) {
			mist5.SetActive (true);
			rend = mist5.GetComponent<MeshRenderer>();
			rend.sortingOrder = 10;
		}
	}
}
