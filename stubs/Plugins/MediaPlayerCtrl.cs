// Stand-in for the Easy Movie Texture video player (MediaPlayerCtrl): there is no video here, so it ends at
// once: OnEnd is raised when the player starts.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public delegate void VideoEnd();
	public VideoEnd OnEnd;

	void Start()
	{
		if (OnEnd != null)
			OnEnd();
	}
}
