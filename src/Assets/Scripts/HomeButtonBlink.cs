/*
 * Makes this object's Image blink forever: a coroutine started once in Start hides it for one
 * second, then shows it fully opaque for one second, and repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeButtonBlink : MonoBehaviour
{


	// Use this for initialization
	void Start()
	{
		StartCoroutine ("Blink");
	}

	IEnumerator Blink()
	{
		while (true) { 
			Image image = this.gameObject.GetComponent<Image> ();
			// Multiplying by (1,1,1,0) keeps the RGB channels and sets alpha to zero, hiding the
			// image.
			image.color = image.color * (Color)new Vector4 (1.0f, 1.0f, 1.0f, 0.0f);
			yield return new WaitForSeconds (1);
			Image image2 = this.gameObject.GetComponent<Image> ();
			image2.color = new Color (image2.color.r, image2.color.g, image2.color.b, 1.0f);
			yield return new WaitForSeconds (1);
		}
	}

}
