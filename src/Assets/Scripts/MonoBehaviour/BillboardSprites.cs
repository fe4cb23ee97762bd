/*
 * Holds sprite arrays for billboards, banners and hood welcomes, reached through the static
 * instance that Awake sets.
 */
using UnityEngine;

public class BillboardSprites : MonoBehaviour {

	public static BillboardSprites instance;

	public Sprite[] carSprites;
	public Sprite[] houseSprites;
	public Sprite[] gunSprites;
	public Sprite[] bannerCarSprites;
	public Sprite[] bannerHouseSprites;
	public Sprite[] bannerGunSprites;
	public Sprite[] welcomeHoodSprites;

	void Awake()
	{
		instance = this;
	}
}
