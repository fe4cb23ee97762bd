/*
 * Runs the gas station panel, where the player picks an amount of fuel and pays for it. Enabling
 * the panel resets the amount to zero. Plus and minus change it within limits and show the
 * matching cost. Buy takes the money, adds the fuel, saves to the server and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGasGasStation : MonoBehaviour {
    public int gasAmountToBuy;//The amount of gas that the player wants to buy
    public Text gasAmountDisplayText;
    public Text moneyDisplayText;
    public GameObject[] darkenItems;
    // Use this for initialization
    void OnEnable ()
    {//Setup variables
        gasAmountToBuy = 0;
        gasAmountDisplayText.text = gasAmountToBuy.ToString();
        moneyDisplayText.text = "" + gasAmountToBuy * GameManager.Instance.gameData.FuelPrice;
    }

	public void OnBtnCloseClick()
	{
		gameObject.SetActive(false);
	}
    public void OnBtnPlusClick()
    {
        // Allows another unit only while fuel plus the amount stays under 20 and the wallet covers
        // one more. For example, fuel 18 allows at most 2 units, since 18 + 2 is not below 20.
        if (GameManager.Instance.playerData.Fuel + gasAmountToBuy < 20 && GameManager.Instance.playerData.WalletAmount >= (gasAmountToBuy + 1) * GameManager.Instance.gameData.FuelPrice)
        {
            gasAmountToBuy++;
            gasAmountDisplayText.text = gasAmountToBuy.ToString();
            moneyDisplayText.text = "" + gasAmountToBuy * GameManager.Instance.gameData.FuelPrice;
        }
    }

    public void OnBtnMinusClick()
    {
        if (gasAmountToBuy > 0)
        {
            gasAmountToBuy--;
            gasAmountDisplayText.text = gasAmountToBuy.ToString();
            moneyDisplayText.text = "" + gasAmountToBuy * GameManager.Instance.gameData.FuelPrice;
        }
    }
    public void OnBtnBuyGasClick()
    {
		// The fill-up sound plays even when the purchase is refused.
		SoundManager.instance.PlaySingle (SoundManager.instance.filliUpGasClip);
        // Checks the wallet again, since it may have changed after Plus was pressed; if it falls
        // short, the panel stays open and nothing changes.
        if (GameManager.Instance.playerData.WalletAmount >= gasAmountToBuy * GameManager.Instance.gameData.FuelPrice)
        {
            GameManager.Instance.playerData.WalletAmount -= gasAmountToBuy * GameManager.Instance.gameData.FuelPrice;
            GameManager.Instance.playerData.Fuel += gasAmountToBuy;
            GameManager.Instance.server.SetData();
            GameManager.Instance.UpdateWalletDisplay();
            gameObject.SetActive(false);
        }
    }
}
