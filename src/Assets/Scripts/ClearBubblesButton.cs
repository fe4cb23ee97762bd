/*
 * Hides the two speech bubbles named BubbleTommy and BubbleNephew when the clear button is
 * clicked, if they are active.
 */
using UnityEngine;

public class ClearBubblesButton : MonoBehaviour {
	
    public void OnClearBubblesClick()
    {
        if (GameObject.Find("BubbleTommy"))
        {GameObject.Find("BubbleTommy").SetActive(false);}
        if (GameObject.Find("BubbleNephew"))
		{GameObject.Find("BubbleNephew").SetActive(false);}
    }
}
