/*
 * Sets portrait orientation and loads the tutorial scene when playerControl raises OnEnd or
 * SkipVideo is called. It can also wipe all saved PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Playback : MonoBehaviour
{

	public MediaPlayerCtrl playerControl;

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps exactly one End handler attached
		// across enable cycles.
		playerControl.OnEnd += End;
	}
	void OnDisable()
	{
		playerControl.OnEnd -= End;
	}

	void Start ()
	{
		Screen.orientation = ScreenOrientation.Portrait;
	}

	void Update ()
	{

	}

	private void End()
	{
		Debug.Log ("devio end");
		Application.LoadLevel ("scn_tutorial");
	}

	public void ClearPrefs(){
		PlayerPrefs.DeleteAll ();
	}

	public void SkipVideo(){
		// Skipping reuses End, so it loads the same scene as a finished video.
		End ();
	}

}
