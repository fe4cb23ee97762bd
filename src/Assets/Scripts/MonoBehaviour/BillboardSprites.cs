using UnityEngine;

// The billboard's pictures: by class, the next car, house and gun to buy with their banners, and each hood's welcome.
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
