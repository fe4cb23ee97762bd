/*
 * Builds a swipeable list of house cards from the player's saved houses, then shows details for
 * the card the scroll snap has settled on. Start counts houses per subtype as owned, financed and
 * pawned, and adds up to ten cards to contentHouses. Each card is named by a subtype digit, with
 * an F suffix for financed houses. Update reads that name back to pick which counts to show, and
 * for a financed card it checks due times and may swap the info panel for a payment-due panel.
 * OnBtnGoPayClick uses the same name to choose the map's drive target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.Advertisements;
public class HousesMenu : MonoBehaviour {

    /// <summary>
    /// Shown alone when the player owns no houses; Update also uses its active state to decide
    /// whether any card logic runs.
    /// </summary>
    public GameObject noHouse;
    /// <summary>
    /// Card prefabs for the five subtypes, in the order CrackHouse, RegularHouse, LargeHouse,
    /// Mansion, Estate; each may be instantiated twice, once for owned houses and once for financed
    /// ones.
    /// </summary>
    public GameObject house1;
    public GameObject house2;
    public GameObject house3;
    public GameObject house4;
    public GameObject house5;

    /// <summary>
    /// Counts houses of this subtype that are not financed; pawned houses are included here too,
    /// because the filter only excludes financed ones.
    /// </summary>
    private int house1Number;
    private int house1NumberFinanced;
    /// <summary>
    /// Counts pawned houses regardless of isFinanced, so a house that is both financed and pawned
    /// is counted in the financed and the pawned totals.
    /// </summary>
    private int house1NumberPawned;

    private int house2Number;
    private int house2NumberFinanced;
    private int house2NumberPawned;

    private int house3Number;
    private int house3NumberFinanced;
    private int house3NumberPawned;

    private int house4Number;
    private int house4NumberFinanced;
    private int house4NumberPawned;

    private int house5Number;
    private int house5NumberFinanced;
    private int house5NumberPawned;

    /// <summary>
    /// Update writes an Owned or Financed count into this text, and a Pawned count or an empty
    /// string into houseInfoPawnedText.
    /// </summary>
    public Text houseInfoText;
    public Text houseInfoPawnedText;
    public GameObject houseInfo;
    /// <summary>
    /// Shown instead of houseInfo when a financed house on the selected card is due within 24
    /// hours; it must have a child named GoPayButton, which Update looks up by name.
    /// </summary>
    public GameObject paymentDue;

    public GameObject scrollHouses;
    public GameObject contentHouses;
    /// <summary>
    /// Its ScrollSnapRect's _currentPage is used directly as a child index into contentHouses, so
    /// the card order built in Start must match the page order.
    /// </summary>
    public GameObject scrollSnapObject;
    /// <summary>
    /// Assigned only in Start when the player has at least one house, so it stays null on the
    /// no-house path.
    /// </summary>
    private ScrollSnapRect scrollSnap;

    private TimeSpan financingDurationWarning = new TimeSpan(0, 0, 0, 0);
    private TimeSpan financingDuration = new TimeSpan(0, 24, 0, 0);

    /// <summary>
    /// Set once the current card's texts and panels have been applied; Update clears it while the
    /// scroll snap is lerping, so cards are re-evaluated only around a scroll.
    /// </summary>
    private bool stop;

    /// <summary>
    /// Indexed 0 to 4 by subtype for the payment-due panel, in the same order as the 1F to 5F
    /// cards.
    /// </summary>
    public Sprite[] hoodDisplaySprites;
    public Image hoodDisplay;
    public GameObject LockText;

    /// <summary>
    /// Holds the running countdown so that a new one can stop the previous one instead of both
    /// running.
    /// </summary>
    private Coroutine countdownCoroutine = null;

    void Start()
    {


        // With an empty house list no cards are built and scrollSnap stays unset; only noHouse is
        // shown, with both other panels hidden.
        if (GameManager.Instance.playerData.Houses.Count() == 0)
        {
            noHouse.SetActive(true);
            paymentDue.SetActive(false);
            houseInfo.SetActive(false);
        }
        else
        {
            paymentDue.SetActive(false);
            houseInfo.SetActive(true);
            
            scrollSnap = scrollSnapObject.GetComponent<ScrollSnapRect>();

            // Each subtype gets three counts from separate passes over the house list; the owned
            // and financed counts split the houses, while the pawned count overlaps both.
            house1Number = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse && !i.isFinanced).Count();
            house1NumberFinanced = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse && i.isFinanced == true).Count();
            house1NumberPawned = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse && i.pawned == true).Count();


            house2Number = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse && !i.isFinanced).Count();
            house2NumberFinanced = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse && i.isFinanced == true).Count();
            house2NumberPawned = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse && i.pawned == true).Count();


            house3Number = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse && !i.isFinanced).Count();
            house3NumberFinanced = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse && i.isFinanced == true).Count();
            house3NumberPawned = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse && i.pawned == true).Count();


            house4Number = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion && !i.isFinanced).Count();
            house4NumberFinanced = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion && i.isFinanced == true).Count();
            house4NumberPawned = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion && i.pawned == true).Count();


            house5Number = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Estate && !i.isFinanced).Count();
            house5NumberFinanced = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Estate && i.isFinanced == true).Count();
            house5NumberPawned = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Estate && i.pawned == true).Count();


            // Cards are added in a fixed order, owned before financed within each subtype, and
            // only when the count is above zero. For example, two regular houses and one financed
            // mansion give the children "2" then "4F", which become pages 0 and 1.
            GameObject house;
            if (house1Number > 0)
            {
                // SetParent keeps the world position by default, which can change the local scale,
                // so localScale is reset to one to keep each card at its prefab size inside the
                // content.
                house = Instantiate(house1);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1,1,1);
                // The name is the only link between a card and its data; Update and
                // OnBtnGoPayClick compare against these exact strings.
                house.name = "1";
            }

            if (house1NumberFinanced > 0)
            {
                house = Instantiate(house1);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "1F";
            }

            if (house2Number > 0)
            {
                house = Instantiate(house2);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "2";
            }

            if (house2NumberFinanced > 0)
            {
                house = Instantiate(house2);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "2F";
            }

            if (house3Number > 0)
            {
                house = Instantiate(house3);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "3";
            }

            if (house3NumberFinanced > 0)
            {
                house = Instantiate(house3);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "3F";
            }

            if (house4Number > 0)
            {
                house = Instantiate(house4);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "4";
            }

            if (house4NumberFinanced > 0)
            {
                house = Instantiate(house4);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "4F";
            }

            if (house5Number > 0)
            {
                house = Instantiate(house5);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "5";
            }

            if (house5NumberFinanced > 0)
            {
                house = Instantiate(house5);
                house.transform.SetParent(contentHouses.transform);
                house.transform.localScale = new Vector3(1, 1, 1);
                house.name = "5F";
            }

            // Turned on only after all cards are parented, so the scroll view starts with its full
            // set of pages.
            scrollHouses.SetActive(true);

        }

        

    }

    /// <summary>
    /// Re-shows the info panel each time the menu is enabled.
    /// </summary>
    void OnEnable()
    {
        houseInfo.SetActive(true);
    }

    /// <summary>
    /// Paired with OnEnable, so that after the menu reopens the info panel, not the payment panel,
    /// is visible.
    /// </summary>
    void OnDisable()
    {
        paymentDue.SetActive(false);
    }

    /// <summary>
    /// Acts only when houses exist: it reads the card name at _currentPage, fills the texts and
    /// panels for that card, and sets stop so the work is not repeated every frame.
    /// </summary>
    void Update()
    {
        if (!noHouse.activeSelf)
        {
            // The childCount check keeps GetChild from being called on empty content.
            if (scrollSnap != null && !stop && contentHouses.transform.childCount > 0)
            {
                Debug.Log(contentHouses.transform.GetChild(scrollSnap._currentPage).name);

                // Owned cards only show their counts, and they always restore the info panel over
                // the payment panel.
                if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "1")
                {
                    houseInfoText.text = "Owned: " + house1Number;
                    houseInfoPawnedText.text = "Pawned: " + house1NumberPawned;
                    paymentDue.SetActive(false);
                    houseInfo.SetActive(true);
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "2")
                {
                    houseInfoText.text = "Owned: " + house2Number;
                    houseInfoPawnedText.text = "Pawned: " + house2NumberPawned;
                    paymentDue.SetActive(false);
                    houseInfo.SetActive(true);
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "3")
                {
                    houseInfoText.text = "Owned: " + house3Number;
                    houseInfoPawnedText.text = "Pawned: " + house3NumberPawned;
                    paymentDue.SetActive(false);
                    houseInfo.SetActive(true);
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "4")
                {
                    houseInfoText.text = "Owned: " + house4Number;
                    houseInfoPawnedText.text = "Pawned: " + house4NumberPawned;
                    paymentDue.SetActive(false);
                    houseInfo.SetActive(true);
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "5")
                {
                    houseInfoText.text = "Owned: " + house5Number;
                    houseInfoPawnedText.text = "Pawned: " + house5NumberPawned;
                    paymentDue.SetActive(false);
                    houseInfo.SetActive(true);
                    stop = true;
                }

                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "1F")
                {
                    // Financed card: shows the financed count, clears the pawned line, and scans
                    // this subtype's unpawned financed houses for one due within 24 hours.
                    houseInfoText.text = "Financed: " + house1NumberFinanced;
                    houseInfoPawnedText.text = string.Empty;
                    foreach (var item in GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse && !i.pawned && i.isFinanced == true))
                    {
                        TimeSpan remainingTime;
                        remainingTime = item.financeDueTime - DateTime.UtcNow;

                        // Whole hours left are Hours plus Days times 24, with minutes dropped.
                        // With 1 day 3 hours left, Hours is 3 and Days is 1, giving 27, which is
                        // not due. With 24 hours 50 minutes left, Hours 0 and Days 1 give 24,
                        // which counts as due. A due time 2 hours past gives Hours -2 and Days 0,
                        // so -2, which is also due.
                        int hour = remainingTime.Hours;

                        if (remainingTime.Days > 0)
                        {
                            hour += remainingTime.Days * 24;
                        }

                        // The first due house wins: the payment panel is shown, a new countdown is
                        // started, and the loop breaks so later houses cannot hide the panel
                        // again.
                        if (hour <= 24)
                        {
                            paymentDue.SetActive(true);
                            // Stopping the previous countdown leaves only one running when the
                            // user swipes between financed cards.
                            if (countdownCoroutine != null)
                            {
                                StopCoroutine(countdownCoroutine);
                            }

                            // This card passes 6 to the countdown and logs it below as the current
                            // subtype; the 2F to 5F cards pass 7 to 10.
                            countdownCoroutine = StartCoroutine(GameManager.Instance.Countdown(6));
                            
                            houseInfo.SetActive(false);
                            hoodDisplay.sprite = hoodDisplaySprites[0];

                            print("houses: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + 6);

                            // The pay button is offered only from player level 1 for this card,
                            // and LockText is shown instead below that level; the 2F to 5F cards
                            // raise this threshold to 2 through 5.
                            if (GameManager.Instance.playerData.Level >= 1)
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
                            // A house that is not yet due restores the info panel; if a later
                            // house is due, its branch overrides this. If no house matches the
                            // filter, the panels keep their previous state.
                            paymentDue.SetActive(false);
                            houseInfo.SetActive(true);
                        }
                    }
                    // Set even when the loop ran zero times, so the due check runs once per
                    // settled card rather than every frame.
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "2F")
                {
                    // Same steps as the 1F card, for RegularHouse, with countdown argument 7,
                    // sprite 1 and a level threshold of 2.
                    houseInfoText.text = "Financed: " + house2NumberFinanced;
                    houseInfoPawnedText.text = string.Empty;
                    foreach (var item in GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse && !i.pawned && i.isFinanced == true))
                    {
                        TimeSpan remainingTime;
                        remainingTime = item.financeDueTime - DateTime.UtcNow;

                        int hour = remainingTime.Hours;

                        if (remainingTime.Days > 0)
                        {
                            hour += remainingTime.Days * 24;
                        }

                        if (hour <= 24)
                        {
                            paymentDue.SetActive(true);
                            if (countdownCoroutine != null)
                            {
                                StopCoroutine(countdownCoroutine);
                            }

                            countdownCoroutine = StartCoroutine(GameManager.Instance.Countdown(7));
                            houseInfo.SetActive(false);
                            hoodDisplay.sprite = hoodDisplaySprites[1];

                            print("houses: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + 7);

                            if (GameManager.Instance.playerData.Level >= 2)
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
                            houseInfo.SetActive(true);
                        }
                    }
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "3F")
                {
                    // Same steps as the 1F card, for LargeHouse, with countdown argument 8, sprite
                    // 2 and a level threshold of 3.
                    houseInfoText.text = "Financed: " + house3NumberFinanced;
                    houseInfoPawnedText.text = string.Empty;
                    foreach (var item in GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse && !i.pawned && i.isFinanced == true))
                    {
                        TimeSpan remainingTime;
                        remainingTime = item.financeDueTime - DateTime.UtcNow;

                        int hour = remainingTime.Hours;

                        if (remainingTime.Days > 0)
                        {
                            hour += remainingTime.Days * 24;
                        }

                        if (hour <= 24)
                        {
                            paymentDue.SetActive(true);
                            if (countdownCoroutine != null)
                            {
                                StopCoroutine(countdownCoroutine);
                            }
                            countdownCoroutine = StartCoroutine(GameManager.Instance.Countdown(8));
                            houseInfo.SetActive(false);
                            hoodDisplay.sprite = hoodDisplaySprites[2];

                            print("houses: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + 8);

                            if (GameManager.Instance.playerData.Level >= 3)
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
                            houseInfo.SetActive(true);
                        }
                    }
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "4F")
                {
                    // Same steps as the 1F card, for Mansion, with countdown argument 9, sprite 3
                    // and a level threshold of 4.
                    houseInfoText.text = "Financed: " + house4NumberFinanced;
                    houseInfoPawnedText.text = string.Empty;
                    foreach (var item in GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion && !i.pawned && i.isFinanced == true))
                    {
                        TimeSpan remainingTime;
                        remainingTime = item.financeDueTime - DateTime.UtcNow;

                        int hour = remainingTime.Hours;

                        if (remainingTime.Days > 0)
                        {
                            hour += remainingTime.Days * 24;
                        }

                        if (hour <= 24)
                        {
                            paymentDue.SetActive(true);
                            if (countdownCoroutine != null)
                            {
                                StopCoroutine(countdownCoroutine);
                            }
                            countdownCoroutine = StartCoroutine(GameManager.Instance.Countdown(9));
                            houseInfo.SetActive(false);
                            hoodDisplay.sprite = hoodDisplaySprites[3];

                            print("houses: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + 9);

                            if (GameManager.Instance.playerData.Level >= 4)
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
                            houseInfo.SetActive(true);
                        }
                    }
                    stop = true;
                }
                else if (contentHouses.transform.GetChild(scrollSnap._currentPage).name == "5F")
                {
                    // Same steps as the 1F card, for Estate, with countdown argument 10, sprite 4
                    // and a level threshold of 5.
                    houseInfoText.text = "Financed: " + house5NumberFinanced;
                    houseInfoPawnedText.text = string.Empty;
                    foreach (var item in GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Estate && !i.pawned && i.isFinanced == true))
                    {
                        TimeSpan remainingTime;
                        remainingTime = item.financeDueTime - DateTime.UtcNow;

                        int hour = remainingTime.Hours;

                        if (remainingTime.Days > 0)
                        {
                            hour += remainingTime.Days * 24;
                        }

                        if (hour <= 24)
                        {
                            paymentDue.SetActive(true);
                            if (countdownCoroutine != null)
                            {
                                StopCoroutine(countdownCoroutine);
                            }
                            countdownCoroutine = StartCoroutine(GameManager.Instance.Countdown(10));
                            houseInfo.SetActive(false);
                            hoodDisplay.sprite = hoodDisplaySprites[4];

                            print("houses: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + 10);


                            if (GameManager.Instance.playerData.Level >= 5)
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
                            houseInfo.SetActive(true);
                        }
                    }
                    stop = true;
                }


            }
            // While the snap lerps, stop is cleared every frame, so the card under _currentPage is
            // re-evaluated on each frame of the move. The result from the last evaluation, made as
            // the lerp ends, stays shown.
            if (scrollSnap._lerp == true)
                stop = false;

        }

    }

    /// <summary>
    /// Maps the selected card, owned or financed, to drive location 1 to 5, sets goPay, and loads
    /// the map scene; with an unmatched name the scene still loads, but neither value is set here.
    /// </summary>
    public void OnBtnGoPayClick()
    {
        // Reads the same card name that Update uses, so scrollSnap must already have been assigned
        // by Start.
        string hoodName = contentHouses.transform.GetChild(scrollSnap._currentPage).name;
        if (hoodName == "1" || hoodName == "1F")
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 1;
        }
        else if (hoodName == "2" || hoodName == "2F")
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 2;
        }
        else if (hoodName == "3" || hoodName == "3F")
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 3;
        }
        else if (hoodName == "4" || hoodName == "4F")
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 4;
        }
        else if (hoodName == "5" || hoodName == "5F")
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 5;
        }

        Application.LoadLevel("scn_map");
    }



}
