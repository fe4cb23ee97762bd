/*
 * Turns an item subtype number into a sprite: PlayerData.GetItemFromSubtype picks the kind, and
 * the subtype's offset inside that kind's range indexes the matching array.
 */
using UnityEngine;

public class ItemImagesScript : MonoBehaviour {

	public static ItemImagesScript _instance;

	public Sprite[] carSprites;
	public Sprite[] houseSprites;
	public Sprite[] gunSprites;
	public Sprite[] maskSprites;
	public Sprite moneySprite;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Subtype 12 (NineMM) is a gun and gives gunSprites[12 - 11], that is gunSprites[1]. Colour
	/// pieces 18 to 22 and any other number fall through to moneySprite.
	/// </summary>
	public Sprite DetermineItems(int item)
	{
		switch ((ItemType)GameManager.Instance.playerData.GetItemFromSubtype(item)) {
		case ItemType.Car:
			return carSprites[item - (int)ItemSubType.Hoopty];
		case ItemType.House:
			return houseSprites[item - (int)ItemSubType.CrackHouse];
		case ItemType.Gun:
			return gunSprites[item - (int)ItemSubType.Revolver38];
		case ItemType.Mask:
			return maskSprites[item - (int)ItemSubType.Jason];
		}
		return moneySprite;
	}
}
