using UnityEngine;

public class LevelImagesScript : MonoBehaviour {

	public static LevelImagesScript _instance;

	public Sprite[] levelSprites;

	// the class of each subtype 1-17, as the bank's next-class lists order them
	static readonly int[] itemClass = { 0, 1, 2, 3, 4, 5, 2, 3, 4, 5, 5, 1, 2, 3, 4, 2, 3, 4 };

	void Awake()
	{
		_instance = this;
	}

	public Sprite GetScratchLevelSprites(int item)
	{
		if (item > 0 && item < itemClass.Length) {
			return levelSprites[itemClass[item]];
		}
		return levelSprites[0];
	}
}
