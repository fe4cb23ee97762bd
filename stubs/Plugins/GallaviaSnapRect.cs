// Stand-in for the GallaviaSnapRect plug-in: the scroller of the gas station's scratch-off tickets. There is no
// scrolling here; the tickets' list calls nothing on it but switches it off and on again to reset it.
using UnityEngine;

public class GallaviaSnapRect : MonoBehaviour
{
}
