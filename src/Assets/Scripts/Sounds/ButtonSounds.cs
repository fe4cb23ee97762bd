/*
 * On every press of this object, plays one of three button sounds chosen by SoundManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSounds : MonoBehaviour, IPointerDownHandler {
	
	public void OnPointerDown(PointerEventData eventData)
	{
		SoundManager.instance.RandomizeSfx (SoundManager.instance.buttonPress1,SoundManager.instance.buttonPress2,SoundManager.instance.buttonPress3);
		
	}

}
