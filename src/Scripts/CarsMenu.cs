/*
 * Builds a scrolling car garage screen from the player's Cars list and keeps its info panel in
 * step with the card being viewed. Start creates at most one card per car type for owned cars and
 * one for financed cars, naming them "1" to "5" and "6" to "10". Every other method reads the
 * current card's name through scrollSnap._currentPage to decide which cars it is dealing with.
 * OnEnable, through ScrollFunction, and Update fill the badge, stats and payment panel once per
 * page stop, and FinanceCountdown ticks a due time each second. The two button handlers either
 * send the player to the map to pay or ask the server to equip the car on the current card.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class CarsMenu : MonoBehaviour
{
	/// <summary>
	/// Card prefabs, one per car type. Start instantiates each prefab up to twice: once when owned
	/// copies exist and once when financed copies exist.
	/// </summary>
	public GameObject car1;
	public GameObject car2;
	public GameObject car3;
	public GameObject car4;
	public GameObject car5;

	/// <summary>
	/// Per-type counts taken once in Start. A count above zero decides whether the matching card is
	/// created. The pawned counts are gathered there and read nowhere else in this class.
	/// </summary>
	int car1Number;
	int car1NumberFinanced;

	int car2Number;
	int car2NumberFinanced;
    int car2NumberPawned;
	int car3Number;
	int car3NumberFinanced;

    int car3NumberPawned;
	int car4Number;
	int car4NumberFinanced;

    int car4NumberPawned;
	int car5Number;
	int car5NumberFinanced;

    int car5NumberPawned;

	/// <summary>
	/// Set by OnBtnEquipClick. While it is true, Update forces white stat colours and keeps the
	/// equipped badge shown every frame. It is cleared when the selected car type changes.
	/// </summary>
	public bool equippedClick = false;
	/// <summary>
	/// Car type of the last page handled, taken after financed card numbers are shifted down by
	/// five. Pages "3" and "8" therefore count as the same type, and moving between them does not
	/// clear equippedClick.
	/// </summary>
	public int pastItem;

	public GameObject equipped;
	public Text carInfoText;
    public Text carInfoPawnedText;
	public GameObject carInfo;
	public GameObject paymentDue;
	public GameObject scrollCars;
	public GameObject contentCars;
	public GameObject scrollSnapObject;
	ScrollSnapRect scrollSnap;
	/// <summary>
	/// True once the panel has been filled for the current page, so Update does the work once per
	/// stop rather than every frame. It turns false again whenever scrollSnap._lerp reports that
	/// the snap is moving.
	/// </summary>
	public bool stop;
	public Sprite[] hoodDisplaySprites;
	public Image hoodDisplay;
	public GameObject LockText;
    /// <summary>
    /// Handle of the running FinanceCountdown. It is kept so the countdown can be stopped before
    /// another one starts for a different financed car.
    /// </summary>
    Coroutine countdownRoutine;
    public GameObject LoseItemText;
    public Text SpeedBoostText;
    public Text MPGText;

	private TimeSpan financingDurationWarning = new TimeSpan(0, 0, 0, 0);
	private TimeSpan financingDuration = new TimeSpan(0, 24, 0, 0);
	/// <summary>
	/// Unity calls this after the first OnEnable. Here scrollSnap is assigned and the cards are
	/// built under contentCars.
	/// </summary>
	void Start ()
    {
		scrollSnap = scrollSnapObject.GetComponent<ScrollSnapRect>();
		paymentDue.SetActive(false);
		// No cars
		if (GameManager.Instance.playerData.Cars.Count() == 0)
        {
			// With no cars there is nothing to show, so the info panel and equip button are
			// hidden. GameObject.Find only returns active objects, so EquipButton must be active
			// at this point.
			paymentDue.SetActive(false);
			print("No cars");
			carInfo.SetActive(false);

            GameObject.Find("EquipButton").SetActive(false);
        }
        else
        {
            // Owned means not financed, and financed means isFinanced. Pawned counts ignore the
            // financed flag, so a pawned car is also included in its owned or financed total.
            car1Number = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.Hoopty && !i.isFinanced).Count();
            car1NumberFinanced = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.Hoopty && i.isFinanced == true).Count();

            car2Number = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && !i.isFinanced).Count();
            car2NumberFinanced = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && i.isFinanced == true).Count();
            car2NumberPawned = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && i.pawned == true).Count();

            car3Number = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && !i.isFinanced).Count();
            car3NumberFinanced = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && i.isFinanced == true).Count();
            car3NumberPawned = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && i.pawned == true).Count();

            car4Number = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && !i.isFinanced).Count();
            car4NumberFinanced = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && i.isFinanced == true).Count();
            car4NumberPawned = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && i.pawned == true).Count();

            car5Number = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && !i.isFinanced).Count();
            car5NumberFinanced = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.isFinanced == true).Count();
            car5NumberPawned = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.pawned == true).Count();

			// Cards are added in pairs per type, owned then financed, so the child order is
			// 1,6,2,7,3,8,4,9,5,10, less any type with a zero count. The page index selects the
			// child, but only the child's name gives the type and whether the cars are financed.
			GameObject obj;
            if (car1Number > 0)
            {
                obj = Instantiate(car1);
                obj.transform.SetParent(contentCars.transform);
                // The scale is reset after reparenting so every card has unit local scale inside
                // the content panel.
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "1";
            }
            if (car1NumberFinanced > 0)
            {
                obj = Instantiate(car1);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "6";
            }

            if (car2Number > 0)
            {
                obj = Instantiate(car2);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "2";
            }
            if (car2NumberFinanced > 0)
            {
                obj = Instantiate(car2);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "7";
            }

            if (car3Number > 0)
            {
                obj = Instantiate(car3);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "3";
            }
            if (car3NumberFinanced > 0)
            {
                obj = Instantiate(car3);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "8";
            }

            if (car4Number > 0)
            {
                obj = Instantiate(car4);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "4";

            }
            if (car4NumberFinanced > 0)
            {
                obj = Instantiate(car4);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "9";

            }

            if (car5Number > 0)
            {
                obj = Instantiate(car5);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "5";
            }
            if (car5NumberFinanced > 0)
            {
                obj = Instantiate(car5);
                obj.transform.SetParent(contentCars.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.name = "10";
            }
           
        }
		// The scroll view is shown in both branches. The info panel is shown only when at least
		// one car exists.
		scrollCars.SetActive(true);
		carInfo.SetActive(GameManager.Instance.playerData.Cars.Count() > 0);

	}

	/// <summary>
	/// Each time the screen is shown, the badge is switched on and ScrollFunction fills the panel
	/// at once, instead of waiting for Update.
	/// </summary>
	void OnEnable ()
    {
		equipped.SetActive(true);
		carInfo.SetActive(GameManager.Instance.playerData.Cars.Count() > 0);
		ScrollFunction();
    }

    /// <summary>
    /// Clears the payment and badge overlays and sets the snap back to page 0, so the next OnEnable
    /// reads the first card.
    /// </summary>
    void OnDisable()
    {
        paymentDue.SetActive(false);
        equipped.SetActive(false);
		scrollSnap._currentPage = 0;
    }

	/// <summary>
	/// Repeats ScrollFunction's page logic, but only when scrollSnap exists, stop is false and
	/// there are at least two cards. With a single card, the panel is filled only through OnEnable.
	/// </summary>
	void Update ()
    {
		if (scrollSnap != null)
        {
			if (!stop && contentCars.transform.childCount > 1)
            {
                int currentSubtype = 0;


                // The card name, not its index, carries the type. Names 1 to 5 are owned cards and
                // names 6 to 10 are financed cards.
                currentSubtype = int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).name);
                Debug.Log("Current subtype: " + currentSubtype);

                // Not financed
                if (currentSubtype < 6) 
                {

					paymentDue.SetActive(false);
					carInfo.SetActive(true);

					// The badge shows whether any car of this type is equipped, financed or not.
					// The loop stops at the first equipped car. If no car of the type exists, the
					// badge is left as it was.
					foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype))
					{
						Debug.Log("Car: " + car.subType);
						if (car.isEquipped)
						{
							equipped.SetActive(true);
							break;
						}
						else
							equipped.SetActive(false);
					}

					// Compares the equipped car's type with this card's number. A higher card
					// number turns speed green and MPG red, a lower number does the reverse, and
					// an equal number makes both white.
					if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name))
					{
						SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
						MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
					}
					else if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name))
					{
						SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
						MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
					}
					else
					{
						SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
						MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
					}

					// Stats come straight from the card number: speed is twice the number and MPG
					// is the number itself, so card "4" shows 8 and 4.
					SpeedBoostText.transform.GetChild(0).GetComponent<Text>().text = "" + (int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name) * 2);
					MPGText.transform.GetChild(0).GetComponent<Text>().text = "" + int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name);
					
					// The owned total excludes financed copies, while the pawned total counts
					// every pawned car of the type.
					carInfoText.text = "Owned: " + GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && !i.isFinanced).Count();
                    carInfoPawnedText.text = "Pawned: " + GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && i.pawned == true).Count();
                    stop = true;
                }

                // Financed
                else
                {
					// Financed cards are numbered five above their type, so card "8" is handled as
					// type 3 from here on.
					currentSubtype -= 5;

					foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype))
					{
						if (car.isEquipped)
						{
							equipped.SetActive(true);
							break;
						}
						else
							equipped.SetActive(false);
					}

					// Only financed copies are checked for a due payment. The first copy due
					// within the window is shown and the loop breaks.
					foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && i.isFinanced == true))
                    {
                        Debug.Log(car.financeTime);
                        // Any running countdown is stopped before each car is examined. If no car
                        // turns out to be due, no countdown keeps running.
                        if (countdownRoutine != null)
                        {
                            StopCoroutine(countdownRoutine);
                        }

                        // Whole hours left, including days: 1 day 3 h 40 min gives 27. Minutes are
                        // dropped, so anything under 25 hours passes the next test. A due time
                        // already passed gives zero or a negative value and passes as well.
                        TimeSpan remainingTime = car.financeDueTime - DateTime.UtcNow;
						int hour = remainingTime.Hours;
						if (remainingTime.Days > 0)
							hour += remainingTime.Days * 24;

						if (hour <= 24)
						{
                            // The payment panel takes the place of the info panel, and a countdown
                            // for this type starts writing to LoseItemText.
                            paymentDue.SetActive(true);
                            countdownRoutine = StartCoroutine(FinanceCountdown(currentSubtype));
							carInfo.SetActive(false);


							
							print ("***** current subtype in car: " + currentSubtype);
							// The financed total is taken by the car's own subType, which equals
							// the current type here.
							int financedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == car.subType && i.isFinanced == true).Count();
							carInfoText.text = "Financed: " + financedCount;

								// The hood sprite index is the type minus two, so type 3 uses
								// hoodDisplaySprites[1].
								hoodDisplay.sprite = hoodDisplaySprites[currentSubtype-2];

							TimeSpan time = DateTime.Parse((car.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);

							print ("Level: " + GameManager.Instance.playerData.Level + " currentsubtype-1: " + (currentSubtype - 1));
							// The pay button needs a player level of at least the type minus one,
							// so type 4 needs level 3. Otherwise the lock text is shown and the
							// button is hidden.
							if (GameManager.Instance.playerData.Level >= currentSubtype-1)
							{
                                paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
                                LockText.SetActive(false);
							}
							else
							{
								LockText.SetActive(true);
								paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
							}

							break;
						}
						else
                        {
							// A financed car that is not yet within the window hides the payment
							// panel and shows AboutItem. GameObject.Find can locate AboutItem only
							// while it is active.
							paymentDue.SetActive(false);
							GameObject.Find("AboutItem").SetActive(true);
                        }
                    }

					// Stats are refreshed only when no due payment has hidden the info panel. They
					// use the shifted type, so card "8" shows speed 6 and MPG 3.
					if (carInfo.activeSelf)
					{
						if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype)
						{
							SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
							MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
						}
						else if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype)
						{
							SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
							MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
						}
						else
						{
							SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
							MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
						}

						SpeedBoostText.transform.GetChild(0).GetComponent<Text>().text = "" + (currentSubtype * 2);
						MPGText.transform.GetChild(0).GetComponent<Text>().text = "" + (currentSubtype);
					}

					// Financed cards show no pawned total.
					carInfoPawnedText.text = "";

                    stop = true;
                }
	
                // If new car selected, reset equipped status
                if (pastItem != currentSubtype)
                {
                    pastItem = currentSubtype;
                    equippedClick = false;
                }

            }
		}
        // Make scrolling possible again
        if (scrollSnap._lerp)
        {
            stop = false;
        }


        // If item equipped
		if (equippedClick)
		{
			// This runs every frame after the page logic, so it overrides the comparison colours
			// until a change of type clears equippedClick.
			SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;

			equipped.SetActive(true);
		}

	}
	/// <summary>
	/// One-pass version of Update's page logic for OnEnable. It skips the stop and card count
	/// checks and then runs the same pastItem, lerp and equipped steps. On the first enable it runs
	/// before Start has assigned scrollSnap, so the NullReferenceException that follows is caught
	/// below.
	/// </summary>
	private void ScrollFunction ()
    {
		try
        {
			int currentSubtype = 0;

            // As in Update, the card name gives the type, and names above five are financed cards.
            currentSubtype = int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).name);
            Debug.Log("Current subtype: " + currentSubtype);

            // check if financed
            if (currentSubtype < 6) // if not financed
            {
                paymentDue.SetActive(false);
                carInfo.SetActive(true);

                foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype))
                {
                    Debug.Log("Car: " + car.subType);
                    if (car.isEquipped)
                    {
                        equipped.SetActive(true);
                        break;
                    }
                    else
                        equipped.SetActive(false);
                }
                if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name))
                {
                    SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
                    MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                }
                else if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name))
                {
                    SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                    MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
                }
                else
                {
                    SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                    MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                }

                SpeedBoostText.transform.GetChild(0).GetComponent<Text>().text = "" + (int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name) * 2);
                MPGText.transform.GetChild(0).GetComponent<Text>().text = "" + int.Parse(contentCars.transform.GetChild(scrollSnap._currentPage).gameObject.name);


                carInfoText.text = "Owned: " + GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && !i.isFinanced).Count();
                carInfoPawnedText.text = "Pawned: " + GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && i.pawned == true).Count();
                stop = true;
            }
            // Financed
            else
            {
                // Financed card numbers are shifted down to the car type, so "10" becomes 5.
                currentSubtype -= 5;

                foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype))
                {
                    if (car.isEquipped)
                    {
                        equipped.SetActive(true);
                        break;
                    }
                    else
                        equipped.SetActive(false);
                }

                foreach (InventoryItem car in GameManager.Instance.playerData.Cars.Where(i => (int)i.subType == currentSubtype && i.isFinanced == true))
                {
                    Debug.Log(car.financeTime);
                    if (countdownRoutine != null)
                    {
                        StopCoroutine(countdownRoutine);
                    }

                    // This uses the same window as Update: a due time 20 hours away gives 20,
                    // which shows the payment panel and starts the countdown.
                    TimeSpan remainingTime = car.financeDueTime - DateTime.UtcNow;
                    int hour = remainingTime.Hours;
                    if (remainingTime.Days > 0)
                        hour += remainingTime.Days * 24;

                    if (hour <= 24)
                    {
                        paymentDue.SetActive(true);
                        countdownRoutine = StartCoroutine(FinanceCountdown(currentSubtype));
                        carInfo.SetActive(false);



                        print("***** current subtype in car: " + currentSubtype);
                        int financedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == car.subType && i.isFinanced == true).Count();
                        carInfoText.text = "Financed: " + financedCount;

                        // Same sprite rule as Update: type 2 uses hoodDisplaySprites[0].
                        hoodDisplay.sprite = hoodDisplaySprites[currentSubtype - 2];

                        TimeSpan time = DateTime.Parse((car.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);

                        print("Level: " + GameManager.Instance.playerData.Level + " currentsubtype-1: " + (currentSubtype - 1));
                        // Same level gate as Update: type 2 needs at least level 1 before the pay
                        // button appears.
                        if (GameManager.Instance.playerData.Level >= currentSubtype - 1)
                        {
                            paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
                            LockText.SetActive(false);
                        }
                        else
                        {
                            LockText.SetActive(true);
                            paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
                        }

                        break;
                    }
                    else
                    {
                        paymentDue.SetActive(false);
                        GameObject.Find("AboutItem").SetActive(true);
                    }
                }

                if (carInfo.activeSelf)
                {
                    if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype)
                    {
                        SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
                        MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                    }
                    else if (GameManager.Instance.playerData.Cars.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype)
                    {
                        SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                        MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.green;
                    }
                    else
                    {
                        SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                        MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                    }

                    SpeedBoostText.transform.GetChild(0).GetComponent<Text>().text = "" + (currentSubtype * 2);
                    MPGText.transform.GetChild(0).GetComponent<Text>().text = "" + (currentSubtype);
                }

                carInfoPawnedText.text = "";

                stop = true;
            }





            // If new car selected, reset equipped status
            if (pastItem != currentSubtype)
            {
                pastItem = currentSubtype;
                equippedClick = false;
            }

            // Make scrolling possible again
            if (scrollSnap._lerp)
            {
                stop = false;
            }


            // If item equipped
            if (equippedClick)
            {
                SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;

                equipped.SetActive(true);
            }


        }
        catch (NullReferenceException ex)
        {
            // The exception is only logged, and the rest of the refresh is skipped for this call.
            Debug.Log(ex);
        }

    }

	/// <summary>
	/// Takes the first financed item of the type from the full Inventory, so at least one must
	/// exist there for First to succeed. While LoseItemText stays active, it writes the time left
	/// to that item's due time once a second. If LoseItemText is missing or inactive, the coroutine
	/// ends at once.
	/// </summary>
	public IEnumerator FinanceCountdown(int itemType)
    {
        InventoryItem item = GameManager.Instance.playerData.Inventory.Where(i => (int)i.subType == itemType && i.isFinanced == true).First();

        if (LoseItemText != null)
        {
            while (LoseItemText.activeSelf)
            {
                // Hours include whole days, so 1 day 2 h 5 min 3 s shows as "26h 5min 3s".
                TimeSpan remainingTime = item.financeDueTime - DateTime.UtcNow;
                int hour = remainingTime.Hours;
                if (remainingTime.Days > 0)
                    hour += remainingTime.Days * 24;

                LoseItemText.GetComponent<Text>().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";

                // Once hours, minutes and seconds are all zero or below, the text is hidden and
                // the inventory is requested from the server. Hiding the text ends the loop after
                // the next one-second wait.
                if (hour <= 0 && remainingTime.Minutes <= 0 && remainingTime.Seconds <= 0)
                {
                    LoseItemText.SetActive(false);
                    print("calling get inventory");
                    GameManager.Instance.server.GetInventory();
                }

                yield return new WaitForSeconds(1);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Flags a pending payment and loads the map scene with an AutoDriveLocation taken from the
    /// card name. Names above five subtract six, so "8" gives 2. Other names are used as they are,
    /// so "3" gives 3.
    /// </summary>
    public void OnBtnGoPayClick()
    {
        string pagename = contentCars.transform.GetChild(scrollSnap._currentPage).name;

        GameManager.Instance.goPay = true;
        if (int.Parse(pagename) > 5)
        {
            GameManager.Instance.AutoDriveLocation = int.Parse(pagename) - 6;
        }
        else
        {
            GameManager.Instance.AutoDriveLocation = int.Parse(pagename);

        }
        Application.LoadLevel("scn_map");
    }

	/// <summary>
	/// Marks the click so Update keeps the badge and white stats until the type changes. It then
	/// equips the first car matching the card: names 1 to 5 pick a non-financed car of the type,
	/// and names 6 to 10 pick a financed one.
	/// </summary>
	public void OnBtnEquipClick ()
    {
		equippedClick = true;

		SpeedBoostText.transform.GetChild(0).GetComponent<Text>().color = Color.white;
		MPGText.transform.GetChild(0).GetComponent<Text>().color = Color.white;

		equipped.SetActive(true);

		// The page index is read at click time, so the equip request follows whatever card the
		// snap currently rests on.
		string itemname = contentCars.transform.GetChild(scrollSnap._currentPage).name;
        Debug.Log("itemname:   " + itemname);
		if (itemname == "1")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.Hoopty && !i.isFinanced).FirstOrDefault().itemID);
        }
        else if (itemname == "6")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.Hoopty && i.isFinanced == true).FirstOrDefault().itemID);
        }
        else if (itemname == "2")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && !i.isFinanced).FirstOrDefault().itemID);
        }
        else if (itemname == "7")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && i.isFinanced == true).FirstOrDefault().itemID);
        }
        else if (itemname == "3")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && !i.isFinanced).FirstOrDefault().itemID);
        }
        else if (itemname == "8")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && i.isFinanced == true).FirstOrDefault().itemID);
        }
        else if (itemname == "4")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && !i.isFinanced).FirstOrDefault().itemID);
        }
        else if (itemname == "9")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && i.isFinanced == true).FirstOrDefault().itemID);
        }
        else if (itemname == "5")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && !i.isFinanced).FirstOrDefault().itemID);
        }
        else if (itemname == "10")
        {
            GameManager.Instance.server.EquipItem(GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.isFinanced == true).FirstOrDefault().itemID);
        }
		// The inventory is requested after whichever branch ran. A name outside the ten handled
		// above sends no equip request, but still reaches this call.
		GameManager.Instance.server.GetInventory();
    }
}
