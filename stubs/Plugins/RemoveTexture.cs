// Stand-in for the RemoveTexture plug-in: the scratch-off cover of one cell of a scratch card. There is no touch here,
// so a press on the cell scratches its cover away at once; the card is then told, as the plug-in does, by
// CheckTicketScratched sent up the cell's parents. A cover shown again is a new one, not yet scratched.
using UnityEngine;
using UnityEngine.UI;

public class RemoveTexture : MonoBehaviour
{
	public bool scratched;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Scratch);
	}

	void OnEnable()
	{
		scratched = false;
	}

	void Scratch()
	{
		if (scratched)
			return;
		scratched = true;
		SendMessageUpwards("CheckTicketScratched");
	}
}
