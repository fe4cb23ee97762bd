/*
 * Holds the game's fixed balance numbers: prices, finance rates, speeds, boosts, loan percentages,
 * fees and speed-up settings for cars, houses, guns and masks. Each value is a private field
 * exposed through a get-only property, so other scripts can read it but not change it at runtime.
 * GetItemPrice is the one lookup that turns a numeric item id into a price, covering cars, houses,
 * guns and masks in one id range. Because the fields are private and not marked for serialization,
 * Unity's inspector does not show or override them, so changing a number means editing this
 * script.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

    /// <summary>
    /// Tiered values are indexed by number in the name (car2..car5, house1..house5 and so on);
    /// callers pick a tier by choosing the matching property, so adding a tier means adding a
    /// field, a property and, for priced items, a case in GetItemPrice.
    /// </summary>
    private int fuelPrice = 2;
    private int car2Price = 1000;
    private int car3Price = 5000;
    private int car4Price = 10000;
    private int car5Price = 20000;

    /// <summary>
    /// Car finance rates exist only for tiers 2 to 5, matching the car prices; there is no car 1
    /// price or rate here.
    /// </summary>
    private int car2FinanceRate = 14;
    private int car3FinanceRate = 70;
    private int car4FinanceRate = 138;
    private int car5FinanceRate = 278;

    /// <summary>
    /// Speeds do not rise steadily with tier: car 5 is 12, below car 4's 20, so code that assumes a
    /// higher tier is faster would be wrong for tier 5.
    /// </summary>
    private float car1Speed = 4;
    private float car2Speed = 8;
    private float car3Speed = 16;
    private float car4Speed = 20;
    private float car5Speed = 12;

    private int house1Price = 1000;
    private int house2Price = 2500;
    private int house3Price = 10000;
    private int house4Price = 25000;
    private int house5Price = 100000;

    private int house1FinanceRate = 14;
    private int house2FinanceRate = 35;
    private int house3FinanceRate = 138;
    private int house4FinanceRate = 347;
    private int house5FinanceRate = 1389;

    private int gun2Price = 250;
    private int gun3Price = 500;
    private int gun4Price = 2000;

    private int gun2FinanceRate = 5;
    private int gun3FinanceRate = 7;
    private int gun4FinanceRate = 28;

    /// <summary>
    /// Gun accuracy boosts cover tiers 1 to 4, while prices and finance rates start at tier 2, so
    /// gun 1 has a boost but no price in this class.
    /// </summary>
    private int gun1AccuracyBoost = 5;
    private int gun2AccuracyBoost = 7;
    private int gun3AccuracyBoost = 10;
    private int gun4AccuracyBoost = 12;

    private int mask1Price = 500;
    private int mask2Price = 1850;
    private int mask3Price = 4500;

    private int mask1FinanceRate = 7;
    private int mask2FinanceRate = 26;
    private int mask3FinanceRate = 63;

    private int mask1Boost = 30;
    private int mask2Boost = 60;
    private int mask3Boost = 90;

    // Loans
    private float loanPrecentage1 = 1.5f;
    private float loanPrecentage2 = 1.6f;
    private float loanPrecentage3 = 1.7f;
    private float loanPrecentage4 = 1.8f;
    private float loanPrecentage5 = 1.9f;

    // Bribe And Launder
    private int bribeFee1 = 5;
    private int bribeFee2 = 10;
    private int bribeFee3 = 20;
    private int bribeFee4 = 40;
    private int bribeFee5 = 50;
    private float launderFee1 = 0.1f;
    private float launderFee2 = 0.2f;
    private float launderFee3 = 0.3f;
    private float launderFee4 = 0.4f;
    private float launderFee5 = 0.5f;

    // Speed Up
    private int accuracySpeedUpMinutes = 5;

    /// <summary>
    /// Costs and durations are meant to be read in pairs by index, e.g. AccuracyCost3 of 5
    /// alongside AccuracyDuration3 of 3.
    /// </summary>
    private int accuracyCost1 = 1;
    private int accuracyCost2 = 2;
    private int accuracyCost3 = 5;
    private int accuracyCost4 = 10;
    private int accuracyCost5 = 25;

    private int accuracyDuration1 = 1;
    private int accuracyDuration2 = 2;
    private int accuracyDuration3 = 3;
    private int accuracyDuration4 = 4;
    private int accuracyDuration5 = 5;


    private int carSpeedUpPercentage = 50;

    /// <summary>
    /// Every public member below is a get-only property returning its field unchanged, with no
    /// computation or validation.
    /// </summary>
    public int FuelPrice
    {
        get { return fuelPrice; }
    }

    // Price
    public int Car2Price
    {
        get { return car2Price;  }
    }
    public int Car3Price
    {
        get { return car3Price; }
    }
    public int Car4Price
    {
        get { return car4Price; }
    }
    public int Car5Price
    {
        get { return car5Price; }
    }

    // Finance Rates
    public int Car2FinanceRate
    {
        get { return car2FinanceRate; }
    }
    public int Car3FinanceRate
    {
        get { return car3FinanceRate; }
    }
    public int Car4FinanceRate
    {
        get { return car4FinanceRate; }
    }
    public int Car5FinanceRate
    {
        get { return car5FinanceRate; }
    }

    // Speed Rates
    public float Car1Speed
    {
        get { return car1Speed; }
    }
    public float Car2Speed
    {
        get { return car2Speed; }
    }
    public float Car3Speed
    {
        get { return car3Speed; }
    }
    public float Car4Speed
    {
        get { return car4Speed; }
    }
    public float Car5Speed
    {
        get { return car5Speed; }
    }

   
    public int House1Price
    {
        get { return house1Price; }
    }
    public int House2Price
    {
        get { return house2Price; }
    }
    public int House3Price
    {
        get { return house3Price; }
    }
    public int House4Price
    {
        get { return house4Price; }
    }
    public int House5Price
    {
        get { return house5Price; }
    }

    public int House1FinanceRate
    {
        get { return house1FinanceRate; }
    }
    public int House2FinanceRate
    {
        get { return house2FinanceRate; }
    }
    public int House3FinanceRate
    {
        get { return house3FinanceRate; }
    }
    public int House4FinanceRate
    {
        get { return house4FinanceRate; }
    }
    public int House5FinanceRate
    {
        get { return house5FinanceRate; }
    }

    public int Gun2Price
    {
        get { return gun2Price; }
    }
    public int Gun3Price
    {
        get { return gun3Price; }
    }
    public int Gun4Price
    {
        get { return gun4Price; }
    }

    public int Gun2FinanceRate
    {
        get { return gun2FinanceRate; }
    }
    public int Gun3FinanceRate
    {
        get { return gun3FinanceRate; }
    }
    public int Gun4FinanceRate
    {
        get { return gun4FinanceRate; }
    }

    public int Gun1AccuracyBoost
    {
        get { return gun1AccuracyBoost; }
    }
    public int Gun2AccuracyBoost
    {
        get { return gun2AccuracyBoost; }
    }
    public int Gun3AccuracyBoost
    {
        get { return gun3AccuracyBoost; }
    }
    public int Gun4AccuracyBoost
    {
        get { return gun4AccuracyBoost; }
    }
     
    public int Mask1Price
    {
        get { return mask1Price; }
    }
    public int Mask2Price
    {
        get { return mask2Price; }
    }
    public int Mask3Price
    {
        get { return mask3Price; }
    }

    public int Mask1Boost
    {
        get { return mask1Boost; }
    }
    public int Mask2Boost
    {
        get { return mask2Boost; }
    }
    public int Mask3Boost
    {
        get { return mask3Boost; }
    }

    public int Mask1FinanceRate
    {
        get { return mask1FinanceRate; }
    }
    public int Mask2FinanceRate
    {
        get { return mask2FinanceRate; }
    }
    public int Mask3FinanceRate
    {
        get { return mask3FinanceRate; }
    }

    /// <summary>
    /// Loan percentages are floats from 1.5 to 1.9 in steps of 0.1, read one tier at a time by
    /// number.
    /// </summary>
    public float LoanPrecentage1
    {
       get { return loanPrecentage1; }
    }
    public float LoanPrecentage2
    {
        get { return loanPrecentage2; }
    }
    public float LoanPrecentage3
    {
        get { return loanPrecentage3; }
    }
    public float LoanPrecentage4
    {
        get { return loanPrecentage4; }
    }
    public float LoanPrecentage5
    {
        get { return loanPrecentage5; }
    }

    /// <summary>
    /// Accuracy speed-up minutes is a single value shared by all accuracy tiers, not one per tier.
    /// </summary>
    public int AccuracySpeedUpMinutes
    {
        get { return accuracySpeedUpMinutes; }
    }

    public int AccuracyCost1
    {
        get { return accuracyCost1; }
    }
    public int AccuracyCost2
    {
        get { return accuracyCost2; }
    }
    public int AccuracyCost3
    {
        get { return accuracyCost3; }
    }
    public int AccuracyCost4
    {
        get { return accuracyCost4; }
    }
    public int AccuracyCost5
    {
        get { return accuracyCost5; }
    }

    public int AccuracyDuration1
    {
        get { return accuracyDuration1; }
    }
    public int AccuracyDuration2
    {
        get { return accuracyDuration2; }
    }
    public int AccuracyDuration3
    {
        get { return accuracyDuration3; }
    }
    public int AccuracyDuration4
    {
        get { return accuracyDuration4; }
    }
    public int AccuracyDuration5
    {
        get { return accuracyDuration5; }
    }

    /// <summary>
    /// The car speed-up percentage is stored as a whole number, 50, not as a fraction such as 0.5,
    /// so callers must scale it themselves.
    /// </summary>
    public int CarSpeedUpPercentage
    {
        get { return carSpeedUpPercentage; }
    }


    /// <summary>
    /// Maps a flat item id to a price: ids 2 to 5 are cars, 6 to 10 houses, 11 to 14 guns and 15 to
    /// 17 masks. For example, id 8 returns house3Price, 10000. Finance rates and other stats are
    /// not covered; callers read those through the properties.
    /// </summary>
    public int GetItemPrice(int itemId)
    {
        // Logs the requested id to the Unity console on every call via MonoBehaviour.print.
        print("/// inside GetItemPrice itemid:  " + itemId);
        // Ids are matched exactly with no range arithmetic, so the order of cases does not matter,
        // but each new priced item needs its own case.
        switch (itemId)
        {
            case 2:
                return car2Price;
            case 3:
                return car3Price;
            case 4:
                return car4Price;
            case 5:
                return car5Price;
            case 6:
                return house1Price;
            case 7:
                return house2Price;
            case 8:
                return house3Price;
            case 9:
                return house4Price;
            case 10:
                return house5Price;
            // Ids 11 and 12 both return gun2Price, 250, as the code stands.
            case 11:
                return gun2Price;
            case 12:
                return gun2Price;
            case 13:
                return gun3Price;
            case 14:
                return gun4Price;
            case 15:
                return mask1Price;
            case 16:
                return mask2Price;
            case 17:
                return mask3Price;
        }
        // Any id without a case, including 1, 0, negative ids and ids above 17, falls through to a
        // fixed price of 500 rather than raising an error, so an unknown id looks like an ordinary
        // price to the caller.
        return 500;
    }
}
