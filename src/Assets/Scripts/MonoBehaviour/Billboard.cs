/*
 * Rotates ads on a billboard whose first six children are ad panels, showing one every few
 * seconds. Start caches sprite and text components by fixed child paths, subscribes to the prize
 * event and starts the BillboardRotation coroutine. On each pass the coroutine hides all six
 * panels and collects the indices of panels whose player-data conditions hold. It then refreshes
 * their sprites and text and shows one of them at random. OnGetBOWPrizesOk stores the countdown
 * that the coroutine reads, so the two share secondsToNextDraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Billboard : MonoBehaviour
{
	/// <summary>
	/// Seconds until the next draw, set only by OnGetBOWPrizesOk. It stays 0 until the event fires,
	/// and 0 passes the under-three-hours check, so panel 2 can show "0M" before any data arrives.
	/// </summary>
	private int secondsToNextDraw;

	public SpriteRenderer welcomeHoodImage;
	public SpriteRenderer itemImage;
	public SpriteRenderer bannerImage;

	public Text bowTimeText;

	void Start()
	{
		// Subscribed here and removed in OnDestroy, so the handler is not left attached to the
		// shared event manager after this object is gone.
		GameManager.Instance.mainEventManager.GetBOWPrizesOk += OnGetBOWPrizesOk;

		// These fixed child indices tie the script to the object's hierarchy, and reordering
		// children breaks the lookups. Panel 5 holds the neighbourhood image, panel 4 the item and
		// banner, and panel 2 the countdown text.
		welcomeHoodImage = transform.GetChild(5).transform.GetChild(0).GetComponent<SpriteRenderer>();
		
		itemImage = transform.GetChild(4).transform.GetChild(1).GetComponent<SpriteRenderer>();
		bannerImage = transform.GetChild(4).transform.GetChild(2).GetComponent<SpriteRenderer>();

		bowTimeText = transform.GetChild(2).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();

		// Started by name string, so renaming the coroutine method would stop it from starting
		// without a compile error.
		StartCoroutine("BillboardRotation");
	}

	void OnDestroy()
	{
		GameManager.Instance.mainEventManager.GetBOWPrizesOk -= OnGetBOWPrizesOk;
	}

	IEnumerator BillboardRotation()
	{
		var rotationItems = new List<int>();
		while(true)
		{
			rotationItems.Clear();
			
			// Hide every panel first so only the one chosen at the end of this pass is visible.
			for (int i = 0; i < 6; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			if (GameManager.Instance.playerData.Fuel < 10)
				rotationItems.Add(0);
			if (GameManager.Instance.playerData.HotCash > 0)
				rotationItems.Add(1);
			// Panel 2 is offered only when the draw is under 10800 seconds away. Above 3600 it
			// shows hours and minutes, so 7260 gives 2H1M. At 3600 or less it shows only minutes,
			// so exactly 3600 shows 60M.
			if (secondsToNextDraw < 10800)
			{
				rotationItems.Add(2);
				if (secondsToNextDraw > 3600)
					bowTimeText.text = secondsToNextDraw / 3600 + "H" + (secondsToNextDraw % 3600) / 60 + "M";
				else
					bowTimeText.text = secondsToNextDraw / 60 + "M";
			}
			if (GameManager.Instance.playerData.WalletAmount < 500)
				rotationItems.Add(3);
			if (GameManager.Instance.playerData.Level < 5)
			{
				rotationItems.Add(4);

				// For levels 1 to 4, the first item in that level's checks that the player owns
				// none of sets the sprites at index Level - 1. The checks run in the order the
				// counts are listed. If every checked item is owned, the previous sprites stay.
				if (GameManager.Instance.playerData.Level == 1)
				{
					//items
					int carCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan).Count();
					int houseCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse).Count();
					int gunCount = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM).Count();
					int maskCount = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason).Count();
					
					if (carCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.carSprites[0];
						bannerImage.sprite = BillboardSprites.instance.bannerCarSprites[0];
					}
					else if (houseCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.houseSprites[0];
						bannerImage.sprite = BillboardSprites.instance.bannerHouseSprites[0];
					}
					else if (gunCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.gunSprites[0];
						bannerImage.sprite = BillboardSprites.instance.bannerGunSprites[0];
					}
					else if (maskCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.gunSprites[0];
						bannerImage.sprite = BillboardSprites.instance.bannerGunSprites[0];
					}
				}
				
				else if (GameManager.Instance.playerData.Level == 2)
				{
					//items
					int carCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari).Count();
					int houseCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse).Count();
					int gunCount = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff).Count();
					int maskCount = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman).Count();
					
					if (carCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.carSprites[1];
						bannerImage.sprite = BillboardSprites.instance.bannerCarSprites[1];
					}
					else if (houseCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.houseSprites[1];
						bannerImage.sprite = BillboardSprites.instance.bannerHouseSprites[1];
					}
					else if (gunCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.gunSprites[1];
						bannerImage.sprite = BillboardSprites.instance.bannerGunSprites[1];
					}
					else if (maskCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.gunSprites[1];
						bannerImage.sprite = BillboardSprites.instance.bannerGunSprites[1];
					}
				}
				
				else if (GameManager.Instance.playerData.Level == 3)
				{	
					//items
					int carCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar).Count();
					int houseCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse).Count();
					int maskCount = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft).Count();
					
					if (carCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.carSprites[2];
						bannerImage.sprite = BillboardSprites.instance.bannerCarSprites[2];
					}
					else if (houseCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.houseSprites[2];
						bannerImage.sprite = BillboardSprites.instance.bannerHouseSprites[2];
					}
					else if (maskCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.gunSprites[2];
						bannerImage.sprite = BillboardSprites.instance.bannerGunSprites[2];
					}
				}
				
				else if (GameManager.Instance.playerData.Level == 4)
				{
					int carCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan).Count();
					int houseCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion).Count();
					
					if (carCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.carSprites[3];
						bannerImage.sprite = BillboardSprites.instance.bannerCarSprites[3];
					}
					else if (houseCount == 0)
					{
						itemImage.sprite = BillboardSprites.instance.houseSprites[3];
						bannerImage.sprite = BillboardSprites.instance.bannerHouseSprites[3];
					}
				}
			}
			
			// Panel 5 is always added, so the list is never empty and the random pick below always
			// has an entry.
			rotationItems.Add(5);
			// IDs from 6 up map to indices from 0, IDs 1 to 5 map to indices 0 to 4, and 0 uses
			// index 0. So IDs 1 and 6 share a sprite, and a negative ID leaves the previous
			// sprite.
			if (GameManager.Instance.playerData.LocationID > 5)
			{
				welcomeHoodImage.sprite = BillboardSprites.instance.welcomeHoodSprites[GameManager.Instance.playerData.LocationID - 6];
			}
			else if (GameManager.Instance.playerData.LocationID > 0)
			{
				welcomeHoodImage.sprite = BillboardSprites.instance.welcomeHoodSprites[GameManager.Instance.playerData.LocationID - 1];
			}
			else if (GameManager.Instance.playerData.LocationID == 0)
			{
				welcomeHoodImage.sprite = BillboardSprites.instance.welcomeHoodSprites[0];
			}
			
			// The int overload of Random.Range excludes the maximum, so every list entry can be
			// picked and none past the end.
			int currentAd = rotationItems.ToArray()[UnityEngine.Random.Range(0, rotationItems.ToArray().Length)];
			transform.GetChild(currentAd).gameObject.SetActive(true);
			
			// The int overload returns 7 or 8, so each ad stays up for 7 or 8 seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(7, 9));
		}
	}

	public void OnGetBOWPrizesOk(object sender, EventArgs e)
	{
		JsonEventArg evt = (JsonEventArg) e;
		// The cast expects the event args to be a JsonEventArg with a seconds_to_next_draw field.
		// The text is updated here at once rather than waiting for the next rotation pass.
		secondsToNextDraw = evt.json["seconds_to_next_draw"].AsInt;
		if (secondsToNextDraw > 3600)
			bowTimeText.text = secondsToNextDraw / 3600 + "H" + (secondsToNextDraw % 3600) / 60 + "M";
		else
			bowTimeText.text = secondsToNextDraw / 60 + "M";
	}
}
