/*
 * Builds a swipeable carousel of the player's guns and masks and keeps an info panel in sync with
 * whichever page is showing. OnEnable counts the player's items per subtype and clones one page
 * per owned or financed group under contentGunsMasks, naming each page by its subtype number, plus
 * 100 for financed pages. ScrollFunction, and later Update each time a scroll settles, parses the
 * current page's name to choose between the stats panel (boost relative to the equipped item,
 * owned and pawned counts) and a payment-due panel with a countdown. The stop flag and
 * scrollSnap._lerp together make the page redraw once per scroll, not every frame. The two button
 * handlers either equip the shown item through the server or load the map scene to pay for it.
 */
#region Using Directives

using MiniJSON;
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Reads GameManager.Instance.playerData and gameData directly and writes
/// GameManager.Instance.goPay and AutoDriveLocation. All page state lives in the names of the
/// cloned page objects, so those names must stay parseable as integers.
/// </summary>
public class GunsMasksMenu : MonoBehaviour {

	#region MembersVariables
	
	/// <summary>
	/// Page templates for the guns. OnEnable clones each one zero, one or two times: an owned page,
	/// and for every template except gun1 also a financed page. gun1 never gets a financed page.
	/// </summary>
	public GameObject gun1;
	public GameObject gun2;
	public GameObject gun3;
	public GameObject gun5;

	/// <summary>
	/// Page templates for the masks, cloned the same way as the guns, each with a possible owned
	/// page and a possible financed page.
	/// </summary>
	public GameObject mask2;
	public GameObject mask3;
	public GameObject mask4;

	 
	/// <summary>
	/// Per-subtype counts, recomputed from playerData on every OnEnable. "Number" counts items that
	/// are not financed, which includes pawned ones. "Financed" counts items with isFinanced set.
	/// "Pawned" counts items with pawned set. The financed counts are what the financed pages
	/// display, so they can lag behind playerData until the menu is shown again.
	/// </summary>
	private int gun1Number;
	private int gun2Number;
	private int gun2NumberFinanced;
	private int gun2NumberPawned;
	private int gun3Number;
	private int gun3NumberFinanced;
	private int gun3NumberPawned;
	private int gun5Number;
	private int gun5NumberFinanced;
	private int gun5NumberPawned;
	private int mask2Number;
	private int mask2NumberFinanced;
	private int mask2NumberPawned;
	private int mask3Number;
	private int mask3NumberFinanced;
	private int mask3NumberPawned;
	private int mask4Number;
	private int mask4NumberFinanced;
	private int mask4NumberPawned;
	/// <summary>
	/// Set by OnBtnEquipClick. While it is true, Update keeps the equipped badge on and strips the
	/// +/- sign from the boost text. It is reset when the page's subtype changes.
	/// </summary>
	public bool equippedClick = false;
	/// <summary>
	/// Subtype of the last page painted, after any 100 offset is removed. Because of that, an owned
	/// page "12" and a financed page "112" both record 12, so moving between them does not clear
	/// equippedClick.
	/// </summary>
	public int pastItem = 0;
	/// <summary>
	/// Badge shown when an item of the current page's subtype is equipped. The loops that set it
	/// leave it unchanged if the player has no item of that subtype.
	/// </summary>
	public GameObject equipped;
	public Text gunsMasksInfoText;
	public Text gunsMasksPawnedInfoText;
	public GameObject gunMaskInfo;
	/// <summary>
	/// paymentDue and gunMaskInfo are shown alternately. A financed item due within 24 hours shows
	/// paymentDue and hides gunMaskInfo, and every other case reverses that. Later steps test
	/// gunMaskInfo.activeSelf to know which panel won.
	/// </summary>
	public GameObject paymentDue;

	public GameObject scrollGunsMasks;
	public GameObject contentGunsMasks;

	/// <summary>
	/// Looked up in OnEnable. No shown method reads it after that.
	/// </summary>
	private HomeScreen homeScreen;

	public GameObject scrollSnapObject;
	private ScrollSnapRect scrollSnap;
	/// <summary>
	/// True once the current page has been painted, which stops Update from redrawing every frame.
	/// Update sets it back to false while scrollSnap._lerp is true, so the next settled page is
	/// painted again.
	/// </summary>
	public bool stop = false;
	/// <summary>
	/// Picked by fixed index for the payment panel. Guns 12, 13 and 14 use indices 0, 1 and 4, and
	/// masks 15, 16 and 17 use indices 0, 1 and 2, so the array needs at least five entries.
	/// </summary>
	public Sprite[] hoodDisplaySprites;
	public Image hoodDisplay;
	public GameObject LockText;
	public GameObject noHouse;

	private TimeSpan financingDurationWarning = new TimeSpan(0, 0, 0, 0);
	/// <summary>
	/// Added to an item's financeTime to get the moment the payment countdown runs to, 24 hours
	/// after financing.
	/// </summary>
	private TimeSpan financingDuration = new TimeSpan(0, 24, 0, 0);
	#endregion
	#region MonoBehaviour

	/// <summary>
	/// Setup happens in OnEnable instead, so the pages are rebuilt every time the menu object is
	/// reactivated.
	/// </summary>
	void Start(){
	}

	/// <summary>
	/// Rebuilds the carousel from scratch. It resets the UI panels, counts items per subtype,
	/// clones one page per non-empty group in a fixed order, and then paints the first page.
	/// OnDisable must have destroyed the previous clones, or pages would pile up across openings.
	/// </summary>
	void OnEnable() {
		//scroll snap ui
		scrollSnap = scrollSnapObject.GetComponent<ScrollSnapRect>();
		// Needs an active object named "SceneManager" that carries a HomeScreen component,
		// otherwise GetComponent is called on null.
		homeScreen = GameObject.Find("SceneManager").GetComponent<HomeScreen>();
		scrollGunsMasks.transform.FindChild("ButtonPrevious").gameObject.SetActive(false);
		gunMaskInfo.SetActive(true);
		paymentDue.SetActive(false);
		// GameObject.Find only returns active objects, so "AboutItem" must already be active when
		// this runs.
		GameObject.Find("AboutItem").SetActive(true);
		
		// Each count filters by subtype and by the financed or pawned flag. An item both pawned
		// and not financed is counted in both the plain and the pawned totals. For example, two
		// NineMM guns, one financed and one pawned, give gun2Number 1, gun2NumberFinanced 1 and
		// gun2NumberPawned 1.
		gun1Number = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Revolver38 && !i.isFinanced).Count();
		gun2Number = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && !i.isFinanced).Count();
		gun2NumberFinanced = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == true).Count();
		gun2NumberPawned = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.pawned == true).Count();
		gun3Number = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && !i.isFinanced).Count();
		gun3NumberFinanced = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == true).Count();
		gun3NumberPawned = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.pawned == true).Count();
		gun5Number = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && !i.isFinanced).Count();
		gun5NumberFinanced = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == true).Count();
		gun5NumberPawned = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.pawned == true).Count();
		mask2Number = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && !i.isFinanced).Count();
		mask2NumberFinanced = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && i.isFinanced == true).Count();
		mask2NumberPawned = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && i.pawned == true).Count();
		mask3Number = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && !i.isFinanced).Count();
		mask3NumberFinanced = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && i.isFinanced == true).Count();
		mask3NumberPawned = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && i.pawned == true).Count();
		mask4Number = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && !i.isFinanced).Count();
		mask4NumberFinanced = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && i.isFinanced == true).Count();
		mask4NumberPawned = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && i.pawned == true).Count();

		// Page order in the scroll view is the order of these blocks. Each financed page sits
		// right after the owned page of the same item, and _currentPage indexes this child order.
		GameObject tempGunMask;
		// The name is the integer that Update and ScrollFunction parse and cast to ItemSubType, so
		// it must match the subtype that the count above was filtered by. The scale is reset to 1
		// after SetParent because reparenting under a scaled UI object would otherwise change the
		// clone's size.
		if (gun1Number > 0) {
			tempGunMask = Instantiate(gun1);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "11";
		}
		if (gun2Number > 0) {
			tempGunMask = Instantiate(gun2);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "12";
		}
		// A financed page uses the same template and is named with the subtype plus 100. Every
		// reader subtracts 100 from names of 100 or more to get the subtype back. For example,
		// "112" is read as subtype 12 on a financed page.
		if (gun2NumberFinanced > 0) {
			tempGunMask = Instantiate(gun2);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "112";
		}
		if (gun3Number > 0) {
			tempGunMask = Instantiate(gun3);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "13";
		}
		if (gun3NumberFinanced > 0) {
			tempGunMask = Instantiate(gun3);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "113";
		}
		if (gun5Number > 0) {
			tempGunMask = Instantiate(gun5);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "14";
		}
		if (gun5NumberFinanced > 0) {
			tempGunMask = Instantiate(gun5);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "114";
		}
		if (mask2Number > 0) {
			tempGunMask = Instantiate(mask2);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "15";
		}
		if (mask2NumberFinanced > 0) {
			tempGunMask = Instantiate(mask2);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "115";
		}
		if (mask3Number > 0) {
			tempGunMask = Instantiate(mask3);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "16";
		}
		if (mask3NumberFinanced > 0) {
			tempGunMask = Instantiate(mask3);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "116";
		}
		if (mask4Number > 0) {
			tempGunMask = Instantiate(mask4);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "17";
		}
		if (mask4NumberFinanced > 0) {
			tempGunMask = Instantiate(mask4);
			tempGunMask.transform.SetParent(contentGunsMasks.transform);
			tempGunMask.transform.localScale = new Vector3(1, 1, 1);
			tempGunMask.name = "117";
		}
	
		scrollGunsMasks.SetActive (true);
		gunMaskInfo.SetActive (true);

		print ("inside onenable " );
		// Paints the first page right away. Update only repaints when there is more than one page,
		// so with a single page this is the only paint.
		ScrollFunction ();
	
	}

	/// <summary>
	/// Tears down what OnEnable built so the next enable starts empty, and returns the scroll to
	/// the first page.
	/// </summary>
	void OnDisable() {
		paymentDue.SetActive(false);
		// Walks the first child of the scroll-snap object, which must be the same content
		// container OnEnable filled. Destroy is deferred until the end of the frame, so childCount
		// stays fixed and indexing by i stays valid during the loop.
		for (int i = 0; i < scrollSnap.transform.GetChild(0).childCount; i++) {
			Destroy(scrollSnap.transform.GetChild(0).GetChild(i).gameObject);
		}
		
		equipped.SetActive(false);

		scrollGunsMasks.transform.FindChild("ButtonPrevious").gameObject.SetActive(false);

		// Without this reset, the next OnEnable would read a page index from the old set, which
		// may not exist in the new, possibly smaller, set.
		scrollSnap._currentPage = 0;


	}

	/// <summary>
	/// Runs every frame. It repaints the info panel once after each scroll settles, keeps stop
	/// cleared while the scroll animates, and reapplies the equipped styling while equippedClick
	/// holds.
	/// </summary>
	void Update()
	{
		if (scrollSnap != null)
		{
			//get the current page
			if (!stop && contentGunsMasks.transform.childCount > 1) {
				int currentSubtype = 0;

				// The page name carries the state. Below 100 it is an owned page for that subtype,
				// and 100 or more is a financed page whose subtype is the name minus 100.
				currentSubtype = int.Parse(contentGunsMasks.transform.GetChild(scrollSnap._currentPage).name);
				if (currentSubtype < 100) {
					paymentDue.SetActive(false);
					gunMaskInfo.SetActive(true);
					// Subtypes below 15 are treated as guns, and 15 to 17 as masks, both here and
					// in the financed branch.
					if (currentSubtype < 15) {
						// The badge turns on at the first equipped item of this subtype and the
						// loop stops. Each unequipped item seen before that switches it off.
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}

						// Compares the equipped gun's subtype with the viewed one. A higher viewed
						// subtype gives a green "+", a lower one a red "-", and the same one plain
						// white with no sign. For example, with 12 equipped and page 13 viewed,
						// the text becomes "+" followed by Gun3AccuracyBoost and "%".
						if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
						} else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
						} else {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
						}
					
						GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Accuracy Boost:";
						// Appends the boost from gameData after the sign. Subtypes 11 to 14 map to
						// Gun1 through Gun4AccuracyBoost in order.
						if (currentSubtype == 11) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun1AccuracyBoost) + "%";
						} else if (currentSubtype == 12) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun2AccuracyBoost) + "%";
						} else if (currentSubtype == 13) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun3AccuracyBoost) + "%";
						} else if (currentSubtype == 14) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun4AccuracyBoost) + "%";
						}

						// Counted live from playerData here rather than taken from the OnEnable
						// fields. "Owned" excludes financed items but includes pawned ones.
						gunsMasksInfoText.text = "Owned: " + GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && !i.isFinanced).Count();
						gunsMasksPawnedInfoText.text = "Pawned: " + GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && i.pawned == true).Count();
						paymentDue.SetActive(false);
						gunMaskInfo.SetActive(true);
						// Marks the page as painted so later frames skip this block until
						// scrollSnap._lerp clears the flag again.
						stop = true;
					} else {
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
						} else if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
						} else {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
						}

						// The mask path reuses the same text objects but relabels them as a speed
						// boost, mapping 15, 16 and 17 to Mask1Boost, Mask2Boost and Mask3Boost.
						GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Speed Boost:";
						if (currentSubtype == 15) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask1Boost) + "%";
						} else if (currentSubtype == 16) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask2Boost) + "%";
						} else if (currentSubtype == 17) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask3Boost) + "%";
						}
					
						gunsMasksInfoText.text = "Owned: " + GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && !i.isFinanced).Count();
						gunsMasksPawnedInfoText.text = "Pawned: " + GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && i.pawned == true).Count();
						paymentDue.SetActive(false);
						gunMaskInfo.SetActive(true);
						stop = true;
					}
				} else {
					// Financed page: the subtype is recovered by removing the 100 offset. Unlike
					// the owned branches, this path never sets stop, so it repaints every frame
					// and the countdown below keeps ticking.
					currentSubtype = currentSubtype - 100;
					if (currentSubtype < 15) {
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						// Checks the financed items of this subtype in order. The first one due
						// within 24 hours switches to the payment panel and ends the loop. Each
						// item that is not due restores the stats panel.
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && i.isFinanced == true)) {

							// Whole hours left are Days times 24 plus the Hours component, with
							// minutes dropped. For example, 1 day 3 h 40 m gives 27, which is not
							// due, while 0 days 20 h gives 20, which is due. A past due time gives
							// zero or negative hours, which also counts as due.
							var remainingTime = (item.financeDueTime) - DateTime.UtcNow;
							int remainingHours = remainingTime.Hours;

							if (remainingTime.Days > 0) {
								remainingHours += (remainingTime.Days * 24);
							}

							// The cutoff is 24 whole hours, and the comparison includes 24 itself.
							if (remainingHours <= 24) {

								paymentDue.SetActive(true);
								gunMaskInfo.SetActive(false);
								if (currentSubtype == 12) {
									hoodDisplay.sprite = hoodDisplaySprites[0];
								} else if (currentSubtype == 13) {
									hoodDisplay.sprite = hoodDisplaySprites[1];
								} else if (currentSubtype == 14) {
									hoodDisplay.sprite = hoodDisplaySprites[4];
								}



								// The countdown runs to financeTime plus the 24 hour
								// financingDuration, measured from the current UTC time. It is
								// displayed from the Hours, Minutes and Seconds components only.
								var duration = DateTime.Parse((item.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);
								paymentDue.transform.Find("DueTimeText").GetComponent<Text>().text = duration.Hours + "h " + duration.Minutes + "m " + duration.Seconds + "s";

								print("GUNS: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + currentSubtype);
								print("player level: " + GameManager.Instance.playerData.Level + "current subtype -10: " + (currentSubtype - 10));
								// The pay button is unlocked by player level. Gun subtype 12 needs
								// level 1, 13 needs level 2 and 14 needs level 3 (subtype minus
								// 11). Below that level, LockText is shown instead of the button.
								if (GameManager.Instance.playerData.Level >= currentSubtype - 11) {
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
									LockText.SetActive(false);
								} else {
									LockText.SetActive(true);
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
								}


								// Stops at the first due item so a later, not-due item of the same
								// subtype cannot switch back to the stats panel.
								break;
							} else {
								paymentDue.SetActive(false);
								gunMaskInfo.SetActive(true);
							}
						}

						// Boost text is only refreshed when no payment is due, since the payment
						// panel has replaced the stats panel otherwise.
						if (gunMaskInfo.activeSelf) {


							if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
							} else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
							} else {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
							}
						
							GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Accuracy Boost:";
							if (currentSubtype == 11) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun1AccuracyBoost) + "%";
							} else if (currentSubtype == 12) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun2AccuracyBoost) + "%";
							} else if (currentSubtype == 13) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun3AccuracyBoost) + "%";
							} else if (currentSubtype == 14) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun4AccuracyBoost) + "%";
							}
						}
						// Financed pages show the count cached in OnEnable and clear the pawned
						// line. Subtype 11 has no financed page and so no case here.
						if (currentSubtype == 12) {
							gunsMasksInfoText.text = "Financed: " + gun2NumberFinanced;
						} else if (currentSubtype == 13) {
							gunsMasksInfoText.text = "Financed: " + gun3NumberFinanced;
						} else if (currentSubtype == 14) {
							gunsMasksInfoText.text = "Financed: " + gun5NumberFinanced;
						}
						gunsMasksPawnedInfoText.text = string.Empty;
					} else {
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && i.isFinanced == true)) {

							var remainingTime = (item.financeDueTime) - DateTime.UtcNow;
							int remainingHours = remainingTime.Hours;

							if (remainingTime.Days > 0) {
								remainingHours += (remainingTime.Days * 24);
							}

							// Same rule as for guns: due when at most 24 whole hours remain,
							// including overdue items.
							if (remainingHours <= 24) {

								paymentDue.SetActive(true);
								gunMaskInfo.SetActive(false);
								if (currentSubtype == 15) {
									hoodDisplay.sprite = hoodDisplaySprites[0];
								} else if (currentSubtype == 16) {
									hoodDisplay.sprite = hoodDisplaySprites[1];
								} else if (currentSubtype == 17) {
									hoodDisplay.sprite = hoodDisplaySprites[2];
								}



								var duration = DateTime.Parse((item.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);
								paymentDue.transform.Find("DueTimeText").GetComponent<Text>().text = duration.Hours + "h " + duration.Minutes + "m " + duration.Seconds + "s";

								print("Mask: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + currentSubtype);
								// The mask pay button needs level 1 for 15, level 2 for 16 and
								// level 3 for 17 (subtype minus 14).
								if (GameManager.Instance.playerData.Level >= currentSubtype - 14) {
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
									LockText.SetActive(false);
								} else {
									LockText.SetActive(true);
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
								}

								break;
							} else {
								paymentDue.SetActive(false);
								gunMaskInfo.SetActive(true);
							}
						}

					
						if (gunMaskInfo.activeSelf) {

							if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
							} else if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
							} else {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
							}

							GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Speed Boost:";
							if (currentSubtype == 15) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask1Boost) + "%";
							} else if (currentSubtype == 16) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask2Boost) + "%";
							} else if (currentSubtype == 17) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask3Boost) + "%";
							}
						}
						// The financed counts for masks also come from the OnEnable fields, not
						// live from playerData.
						if (currentSubtype == 15) {
							gunsMasksInfoText.text = "Financed: " + mask2NumberFinanced;
						} else if (currentSubtype == 16) {
							gunsMasksInfoText.text = "Financed: " + mask3NumberFinanced;
						} else if (currentSubtype == 17) {
							gunsMasksInfoText.text = "Financed: " + mask4NumberFinanced;
						}
						gunsMasksPawnedInfoText.text = string.Empty;
					}
				}
				// A change of subtype clears the equip styling, so a badge forced on by an earlier
				// click does not carry over to a different item.
				if (pastItem != currentSubtype) {
					pastItem = currentSubtype;
					equippedClick = false;
				}
			} 
		}
		// While the snap animation is running, stop is cleared so the page reached at the end is
		// painted once.
		if (scrollSnap._lerp) {
			stop = false;
		}
		// Reapplied every frame after an equip click so the repaints above cannot bring back the
		// badge state or the +/- sign. It is skipped while the payment panel is showing.
		if (equippedClick) {
				

			equipped.SetActive(true);
			if (!paymentDue.activeSelf) {

				GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
				string accuracyBoost = GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text;
				// Drops only the first character, and only when it is a sign. For example, "+15%"
				// becomes "15%", while "15%" is left as is.
				if (accuracyBoost [0].ToString() == "-" || accuracyBoost [0].ToString() == "+") {
					GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = accuracyBoost.Substring(1,accuracyBoost.Length-1);
				}
			} 
		}

	}
	#endregion
	#region Delegates

	/// <summary>
	/// Paints the current page once, with the same rules as the block in Update: owned versus
	/// financed by the 100 offset, and guns versus masks by the 15 cutoff. It is called from
	/// OnEnable so the first page appears even when there is only one page.
	/// </summary>
	private void ScrollFunction() {

		  // Any NullReferenceException thrown while painting, such as a missing text object or a
		  // query result with no element, is caught and logged, and the rest of the paint is
		  // skipped.
		  try {
				int currentSubtype = 0;

				currentSubtype = int.Parse(contentGunsMasks.transform.GetChild(scrollSnap._currentPage).name);
			print("scroll currentsub "+currentSubtype);
				if (currentSubtype < 100) {
					paymentDue.SetActive(false);
					gunMaskInfo.SetActive(true);
					if (currentSubtype < 15) {
					
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}

						if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
						} else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
						} else {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
						}
					
						GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Accuracy Boost:";
						if (currentSubtype == 11) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun1AccuracyBoost) + "%";
						} else if (currentSubtype == 12) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun2AccuracyBoost) + "%";
						} else if (currentSubtype == 13) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun3AccuracyBoost) + "%";
						} else if (currentSubtype == 14) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun4AccuracyBoost) + "%";
						}

						gunsMasksInfoText.text = "Owned: " + GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && !i.isFinanced).Count();
						gunsMasksPawnedInfoText.text = "Pawned: " + GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && i.pawned == true).Count();
						paymentDue.SetActive(false);
						gunMaskInfo.SetActive(true);
						stop = true;
					} else {
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
						} else if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
						} else {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
						}

						GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Speed Boost:";
						if (currentSubtype == 15) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask1Boost) + "%";
						} else if (currentSubtype == 16) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask2Boost) + "%";
						} else if (currentSubtype == 17) {
							GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask3Boost) + "%";
						}
					
						gunsMasksInfoText.text = "Owned: " + GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && !i.isFinanced).Count();
						gunsMasksPawnedInfoText.text = "Pawned: " + GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && i.pawned == true).Count();
						paymentDue.SetActive(false);
						gunMaskInfo.SetActive(true);
						stop = true;
					}
				} else {
					// As in Update, the financed path does not set stop. When there are two or
					// more pages, Update then keeps repainting this page every frame.
					currentSubtype = currentSubtype - 100;
					if (currentSubtype < 15) {
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						// Same due-within-24-hours scan as in Update. The first financed item at
						// or under the cutoff wins and ends the loop.
						foreach (var item in GameManager.Instance.playerData.Guns.Where(i => i.subType == (ItemSubType)currentSubtype && i.isFinanced == true)) {

							var remainingTime = (item.financeDueTime) - DateTime.UtcNow;
							int remainingHours = remainingTime.Hours;

							if (remainingTime.Days > 0) {
								remainingHours += (remainingTime.Days * 24);
							}

							if (remainingHours <= 24) {

								paymentDue.SetActive(true);
								gunMaskInfo.SetActive(false);
								if (currentSubtype == 12) {
									hoodDisplay.sprite = hoodDisplaySprites[0];
								} else if (currentSubtype == 13) {
									hoodDisplay.sprite = hoodDisplaySprites[1];
								} else if (currentSubtype == 14) {
									hoodDisplay.sprite = hoodDisplaySprites[4];
								}



								var duration = DateTime.Parse((item.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);
								paymentDue.transform.Find("DueTimeText").GetComponent<Text>().text = duration.Hours + "h " + duration.Minutes + "m " + duration.Seconds + "s";

								print("GUNS: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + currentSubtype);
								print("player level: " + GameManager.Instance.playerData.Level + "current subtype -10: " + (currentSubtype - 10));
								// Same level gate as in Update: the gun subtype minus 11 gives the
								// required level.
								if (GameManager.Instance.playerData.Level >= currentSubtype - 11) {
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
									LockText.SetActive(false);
								} else {
									LockText.SetActive(true);
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
								}

								break;
							} else {
								paymentDue.SetActive(false);
								gunMaskInfo.SetActive(true);
							}
						}

						if (gunMaskInfo.activeSelf) {


							if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
							} else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
							} else {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
							}
						
							GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Accuracy Boost:";
							if (currentSubtype == 11) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun1AccuracyBoost) + "%";
							} else if (currentSubtype == 12) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun2AccuracyBoost) + "%";
							} else if (currentSubtype == 13) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun3AccuracyBoost) + "%";
							} else if (currentSubtype == 14) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Gun4AccuracyBoost) + "%";
							}
						}
						if (currentSubtype == 12) {
							gunsMasksInfoText.text = "Financed: " + gun2NumberFinanced;
						} else if (currentSubtype == 13) {
							gunsMasksInfoText.text = "Financed: " + gun3NumberFinanced;
						} else if (currentSubtype == 14) {
							gunsMasksInfoText.text = "Financed: " + gun5NumberFinanced;
						}
						gunsMasksPawnedInfoText.text = string.Empty;
					} else {
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype)) {
							if (item.isEquipped) {
								equipped.SetActive(true);
								break;
							} else {
								equipped.SetActive(false);
							}
						}
						foreach (var item in GameManager.Instance.playerData.Masks.Where(i => i.subType == (ItemSubType)currentSubtype && i.isFinanced == true)) {

							var remainingTime = (item.financeDueTime) - DateTime.UtcNow;
							int remainingHours = remainingTime.Hours;

							if (remainingTime.Days > 0) {
								remainingHours += (remainingTime.Days * 24);
							}

							if (remainingHours <= 24) {

								paymentDue.SetActive(true);
								gunMaskInfo.SetActive(false);
								if (currentSubtype == 15) {
									hoodDisplay.sprite = hoodDisplaySprites[0];
								} else if (currentSubtype == 16) {
									hoodDisplay.sprite = hoodDisplaySprites[1];
								} else if (currentSubtype == 17) {
									hoodDisplay.sprite = hoodDisplaySprites[2];
								}



								var duration = DateTime.Parse((item.financeTime + financingDuration).ToString()).Subtract(DateTime.UtcNow);
								paymentDue.transform.Find("DueTimeText").GetComponent<Text>().text = duration.Hours + "h " + duration.Minutes + "m " + duration.Seconds + "s";

								print("Mask: PlayerLevel: " + GameManager.Instance.playerData.Level + " currentsubtype " + currentSubtype);
								// Same level gate as in Update: the mask subtype minus 14 gives
								// the required level.
								if (GameManager.Instance.playerData.Level >= currentSubtype - 14) {
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
									LockText.SetActive(false);
								} else {
									LockText.SetActive(true);
									paymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
								}

								break;
							} else {
								paymentDue.SetActive(false);
								gunMaskInfo.SetActive(true);
							}
						}

					
						if (gunMaskInfo.activeSelf) {

							if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType < (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.green;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "+";
							} else if (GameManager.Instance.playerData.Masks.Where(i => i.isEquipped).FirstOrDefault().subType > (ItemSubType)currentSubtype) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.red;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = "-";
							} else {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = string.Empty;
							}

							GameObject.Find("AccuracyBoostText").GetComponent<Text>().text = "Speed Boost:";
							if (currentSubtype == 15) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask1Boost) + "%";
							} else if (currentSubtype == 16) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask2Boost) + "%";
							} else if (currentSubtype == 17) {
								GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text += (GameManager.Instance.gameData.Mask3Boost) + "%";
							}
						}
						if (currentSubtype == 15) {
							gunsMasksInfoText.text = "Financed: " + mask2NumberFinanced;
						} else if (currentSubtype == 16) {
							gunsMasksInfoText.text = "Financed: " + mask3NumberFinanced;
						} else if (currentSubtype == 17) {
							gunsMasksInfoText.text = "Financed: " + mask4NumberFinanced;
						}
						gunsMasksPawnedInfoText.text = string.Empty;
					}
				}
				// Records the painted subtype so a later repaint of a different subtype clears
				// equippedClick.
				if (pastItem != currentSubtype) {
					pastItem = currentSubtype;
					equippedClick = false;
				}
	
			// Applies the equip styling on first paint as well, so it matches what Update does
			// every frame.
			if (equippedClick) {

				equipped.SetActive(true);
				if (!paymentDue.activeSelf) {

					GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
					string accuracyBoost = GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text;
					if (accuracyBoost [0].ToString() == "-" || accuracyBoost [0].ToString() == "+") {
						GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = accuracyBoost.Substring(1, accuracyBoost.Length - 1);
					}
				}
			} 

			} catch(NullReferenceException e) {

				// The exception is only logged, so the panels keep whatever state they had reached
				// before the throw.
				Debug.Log(e);

			}

		
	}

	#endregion
	#region IAP

	/// <summary>
	/// Picks a destination from the current page's name, sets goPay, and loads the map scene. The
	/// mapping is: 112 or 115 to location 1, 113 or 116 to 2, 117 to 3, and 114 to 5. Any other
	/// name leaves goPay and AutoDriveLocation as they were but still loads the scene.
	/// </summary>
	public void OnBtnGoPayClick(){
		string itemName;
		itemName = contentGunsMasks.transform.GetChild (scrollSnap._currentPage).name;
		print ("ooooooooooo itemname on click :  " + itemName);
		if (itemName == "112" || itemName == "115") {
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 1;
		} else if (itemName == "113" || itemName == "116") {
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 2;
		} else if (itemName == "117") {
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 3;
		} else if (itemName == "114") {
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 5;
		}
		// Loads the scene by name, which unloads this menu. OnDisable then clears the pages.
		Application.LoadLevel ("scn_map");
	}

	/// <summary>
	/// Marks the shown item as equipped in the UI, removes the comparison sign, and sends the equip
	/// request for that subtype, followed by an inventory reload.
	/// </summary>
	public void OnBtnEquipClick() {
		equippedClick = true;
		// The sign is removed only when the stats panel is showing, since that is the only time
		// the boost text is current.
		if (!paymentDue.activeSelf) {

			GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().color = Color.white;
			string accuracyBoost = GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text;
			if (accuracyBoost [0].ToString() == "-" || accuracyBoost [0].ToString() == "+") {
				GameObject.Find("AccuracyBoostTextPrecentage").GetComponent<Text>().text = accuracyBoost.Substring(1, accuracyBoost.Length - 1);
			}
		}
		equipped.SetActive(true);
		string itemName = contentGunsMasks.transform.GetChild(scrollSnap._currentPage).name;
		int currentItem;
		// Removes the 100 offset so owned and financed pages of one subtype equip the same kind of
		// item. For example, "113" and "13" both give 13.
		if (int.Parse(itemName) < 100) {
			currentItem = int.Parse(itemName);
		} else {
			currentItem = (int.Parse(itemName) - 100);
		}
		// Sends the itemID of the first Inventory entry whose subtype matches. Which individual
		// item that is depends on the Inventory order, not on whether it is financed.
		GameManager.Instance.server.EquipItem (GameManager.Instance.playerData.Inventory.Where (i => i.subType == (ItemSubType)currentItem).First ().itemID);
		// Called right after EquipItem. The isEquipped flags that the paint code reads come from
		// playerData, so they depend on this inventory reload.
		GameManager.Instance.server.GetInventory ();

	}

	#endregion






}
