/*
 * Hides the cops text and gunfight on disable, and shows the second child on enable.
 */
using UnityEngine;

public class RobbingPanel : MonoBehaviour {

	public GameObject CopsText;
	public GameObject GunFight;

	void OnDisable()
	{
        CopsText.SetActive(false);
        GunFight.SetActive(false);
	}
	void OnEnable()
	{
		gameObject.transform.GetChild (1).gameObject.SetActive (true);
	}
}
