/*
 * Runs a gift-card screen with three groups of three cards (scrollCardsGoogle, scroolCardsApple,
 * scrollCardsAmazon), where each card tracks counts of five colored pieces, plus a list of the
 * player's unattached color pieces. On enable it subscribes to
 * GameManager.Instance.mainEventManager results and asks GameManager.Instance.server for the card
 * list and the inventory. When the replies arrive, the handlers rebuild playerData.giftCardsList
 * and the piece buttons. The tab buttons swap the active group and its ScrollSnapRect, and Update
 * watches that pager's page to redraw the large card and set currentGiftCardSubtype. CheckCard
 * draws any card view from a GiftCard record and a tier of 1 to 3, and spending or redeeming sends
 * a request and then asks for fresh data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;


public class GiftCardsMenu : MonoBehaviour
{
    /// <summary>
    /// Subtype id of the card shown large. Update and OnGetGiftCardsOk set it, and spend, redeem
    /// and the apply screen all read it, so it has to match the page the player is looking at.
    /// </summary>
    public int currentGiftCardSubtype;
    /// <summary>
    /// Item id parsed from the tapped piece button's name, which OnGetInventoryOk sets to the id of
    /// the oldest unattached piece of that color.
    /// </summary>
    public int currentColorPieceItemId;
    /// <summary>
    /// Piece subtype parsed from the button's tag; OnBtnColorPieceClick treats 18 to 22 as red,
    /// blue, yellow, pink and black in that order.
    /// </summary>
    public int currentColorPieceSubtype;

    public GameObject googleMiniCard;
    public GameObject appleMiniCard;
    public GameObject termsPanel;

    /// <summary>
    /// Each group has a ScrollSnap child, and its content object has three card slots, children 0
    /// to 2 for tiers 1 to 3.
    /// </summary>
    public GameObject scroolCardsApple;
    public GameObject scrollCardsGoogle;
    public GameObject scrollCardsAmazon;

    public GameObject scrollColorPieces;

    /// <summary>
    /// Only one of the three large cards is active at a time; every tab switch and every Update
    /// redraw sets all three together.
    /// </summary>
    public GameObject appleCardBig;
    public GameObject googleCardBig;
    public GameObject amazonCardBig;

    /// <summary>
    /// Pager of whichever group is active. It is replaced on each tab switch so that Update reads
    /// the page of the visible group.
    /// </summary>
    ScrollSnapRect scrollSnap;
    /// <summary>
    /// Set once Update has redrawn the large card for the settled page. It is cleared while the
    /// pager is moving, and by the tab and spend handlers to force another redraw.
    /// </summary>
    bool stop;

    /// <summary>
    /// Card subtypes per group ordered by tier: index 0 is the card labeled 25, index 1 the 50 and
    /// index 2 the 100, and the same index equals the pager's zero-based page.
    /// </summary>
    int[] appleCards = { 23, 34, 37 };
    int[] googleCards = { 33, 36, 39 };
    int[] amazonCards = { 24, 35, 38 };

    /// <summary>
    /// Per-tier piece limits. The row is the tier minus one, and the columns run red, blue, yellow,
    /// pink, black as in CheckCard. The rows sum to 25, 58 and 110, the totals CheckCard divides by
    /// to get the percent.
    /// </summary>
    float[,] maxPiecesAll = new float[,]{ { 10, 5, 3, 2, 5 },
                                          { 25, 15, 10, 5, 3 },
                                          { 50, 30, 20, 8, 2 }};
    float[] maxPieces1 = { 10, 5, 3, 2, 5 };
    float[] maxPieces2 = { 25, 15, 10, 5, 3 };
    float[] maxPieces3 = { 50, 30, 20, 8, 2 };
    

    /// <summary>
    /// Added to colorPiecesContent in place of buttons only when the inventory holds no color
    /// pieces at all.
    /// </summary>
    public GameObject noColorPiecesPrefab;
    public GameObject colorPiecesContent;
    public GameObject colorPiecePrefab;
    /// <summary>
    /// Indexed 0 to 4 in red, blue, yellow, pink, black order; OnBtnColorPieceClick reaches the
    /// same sprite by subtracting 18 from the piece subtype.
    /// </summary>
    public Sprite[] ColorPieceSprites;

    /// <summary>
    /// Its children 6, 7 and 8 are the three group previews; redeemedCardScreen uses children 5, 6
    /// and 7 the same way.
    /// </summary>
    public GameObject applyColorPieceScreen;
    public GameObject redeemedCardScreen;

    /// <summary>
    /// Subscriptions are added before the requests go out so that the replies reach these handlers.
    /// The matching removals in OnDisable keep a disabled menu from reacting and prevent double
    /// subscription on the next enable.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.mainEventManager.GetGiftCardsOk += OnGetGiftCardsOk;
        GameManager.Instance.mainEventManager.SpendPieceOk += OnSpendColorPieceOk;
        GameManager.Instance.mainEventManager.SpendPieceError += OnSpendColorPieceError;

        GameManager.Instance.mainEventManager.GetInventoryOk += OnGetInventoryOk;

        GameManager.Instance.mainEventManager.RedeemCardOk += OnRedeemCardOk;
        GameManager.Instance.mainEventManager.RedeemCardError += OnRedeemCardError;

        // Both requests answer through the events above, so cards and pieces are filled in later
        // by OnGetGiftCardsOk and OnGetInventoryOk, not during this call.
        GameManager.Instance.server.GetGiftCardsList();

        GameManager.Instance.server.GetInventory();
        // The piece list stays hidden until OnGetInventoryOk has rebuilt it.
        scrollColorPieces.SetActive(false);


        // Starts on the scrollCardsGoogle group, the same default that OnGetGiftCardsOk restores.
        appleMiniCard.SetActive(false);
        googleMiniCard.SetActive(true);
        scroolCardsApple.SetActive(false);
        scrollCardsGoogle.SetActive(true);
        scrollCardsAmazon.SetActive(false);

        appleCardBig.SetActive(false);
        googleCardBig.SetActive(true);
        amazonCardBig.SetActive(false);

        // Must come after activating the group. Update polls scrollSnap from the first frame and
        // reads _lerp on it without a null check, so it has to be assigned here.
        scrollSnap = scrollCardsGoogle.transform.Find("ScrollSnap").GetComponent<ScrollSnapRect>();
    }

    /// <summary>
    /// Removes exactly the handlers OnEnable added, so each enable and disable pair leaves the
    /// event lists as they were.
    /// </summary>
    void OnDisable()
    {
        GameManager.Instance.mainEventManager.GetGiftCardsOk -= OnGetGiftCardsOk;
        GameManager.Instance.mainEventManager.SpendPieceOk -= OnSpendColorPieceOk;
        GameManager.Instance.mainEventManager.SpendPieceError -= OnSpendColorPieceError;

        GameManager.Instance.mainEventManager.GetInventoryOk -= OnGetInventoryOk;

        GameManager.Instance.mainEventManager.RedeemCardOk -= OnRedeemCardOk;
        GameManager.Instance.mainEventManager.RedeemCardError -= OnRedeemCardError;
    }

    /// <summary>
    /// While stop is false, Update maps the zero-based _currentPage to tier 1 to 3 and picks that
    /// tier's subtype from the active group. It then redraws the matching large card, sets the
    /// price label and sets stop. Because _lerp clears stop on every frame while the pager snaps,
    /// the redraw repeats during the motion and runs once more after it ends, then idles. Example:
    /// with the google group active and _currentPage 1, page is 2, the subtype is 36 and the label
    /// reads 50.
    /// </summary>
    void Update()
    {
        if (scrollSnap != null && !stop)
        {
            // The one-based page doubles as the tier that CheckCard takes.
            int page = scrollSnap._currentPage + 1;
            if (page == 1)
            {
                if (scrollCardsGoogle.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(true);
                    amazonCardBig.SetActive(false);

                    // FirstOrDefault gives null when the list has no card of this subtype, and
                    // CheckCard reads that card's fields. The list loaded by OnGetGiftCardsOk is
                    // therefore expected to hold every subtype the pages use.
                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 33).FirstOrDefault();

                    CheckCard(googleCardBig.transform, card, page);
                    currentGiftCardSubtype = 33;
                }
                else if (scroolCardsApple.activeSelf)
                {
                    appleCardBig.SetActive(true);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(false);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 23).FirstOrDefault();

                    CheckCard(appleCardBig.transform, card, page);
                    currentGiftCardSubtype = 23;
                }
                else if (scrollCardsAmazon.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(true);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 24).FirstOrDefault();

                    CheckCard(amazonCardBig.transform, card, page);
                    currentGiftCardSubtype = 24;
                }

                // GameObject.Find searches only active objects, so this reaches a BigPriceLabel
                // under the large card just activated, as long as no other active object has that
                // name.
                GameObject.Find("BigPriceLabel").GetComponent<Text>().text = "25";


            }
            else if (page == 2)
            {
                if (scrollCardsGoogle.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(true);
                    amazonCardBig.SetActive(false);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 36).FirstOrDefault();

                    CheckCard(googleCardBig.transform, card, page);
                    currentGiftCardSubtype = 36;
                }
                else if (scroolCardsApple.activeSelf)
                {
                    appleCardBig.SetActive(true);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(false);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 34).FirstOrDefault();

                    CheckCard(appleCardBig.transform, card, page);
                    currentGiftCardSubtype = 34;
                }
                else if (scrollCardsAmazon.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(true);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 35).FirstOrDefault();

                    CheckCard(amazonCardBig.transform, card, page);
                    currentGiftCardSubtype = 35;
                }
                // Page 2 always shows 50, whichever group is active, matching index 1 of the
                // subtype arrays.
                GameObject.Find("BigPriceLabel").GetComponent<Text>().text = "50";
            }
            else if (page == 3)
            {
                if (scrollCardsGoogle.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(true);
                    amazonCardBig.SetActive(false);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 39).FirstOrDefault();

                    CheckCard(googleCardBig.transform, card, page);
                    currentGiftCardSubtype = 39;
                }
                else if (scroolCardsApple.activeSelf)
                {
                    appleCardBig.SetActive(true);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(false);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 37).FirstOrDefault();

                    CheckCard(appleCardBig.transform, card, page);
                    currentGiftCardSubtype = 37;
                }
                else if (scrollCardsAmazon.activeSelf)
                {
                    appleCardBig.SetActive(false);
                    googleCardBig.SetActive(false);
                    amazonCardBig.SetActive(true);

                    var card = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 38).FirstOrDefault();

                    CheckCard(amazonCardBig.transform, card, page);
                    currentGiftCardSubtype = 38;
                }
                // Page 3 shows 100, matching index 2 of the subtype arrays.
                GameObject.Find("BigPriceLabel").GetComponent<Text>().text = "100";
            }
            // Set after the redraw so that the block above runs once per settled page instead of
            // every frame.
            stop = true;
        }

        // While the pager is animating toward a page, clearing stop lets the next frame redraw for
        // whatever page it has reached.
        if (scrollSnap._lerp)
        {
            stop = false;
        }
    }

    /// <summary>
    /// Replaces the whole giftCardsList with the server's cards array, then resets the view to the
    /// google group and redraws its three slots and the large card. Clearing first means a card
    /// missing from the reply disappears instead of keeping stale counts.
    /// </summary>
    public void OnGetGiftCardsOk(System.Object sender, EventArgs e)
    {
        JsonEventArg js = (JsonEventArg)e;
        Debug.Log("OnGetGiftCardsOk: " + js.json.ToString());

        GameManager.Instance.playerData.giftCardsList.Clear();
        for (int i = 0; i < js.json["cards"].Count; i++)
        {
            // Each entry carries five color counts, an id, its subtype and the start time that the
            // CheckCard countdown measures from. DateTime.Parse throws on a start_time it cannot
            // read, which stops the loop with the list only partly filled.
            GiftCard card = new GiftCard
            {
                red_count = js.json["cards"][i]["red_count"].AsInt,
                blue_count = js.json["cards"][i]["blue_count"].AsInt,
                yellow_count = js.json["cards"][i]["yellow_count"].AsInt,
                pink_count = js.json["cards"][i]["pink_count"].AsInt,
                black_count = js.json["cards"][i]["black_count"].AsInt,
                cardId = js.json["cards"][i]["cardId"].AsInt,
                item_subtype_id = js.json["cards"][i]["item_subtype_id"].AsInt,
                start_time = DateTime.Parse(js.json["cards"][i]["start_time"].Value)
            };

            GameManager.Instance.playerData.giftCardsList.Add(card);
        }

        

        // The view is forced back to the google group each time a list arrives, including the
        // refreshes sent after a spend or a redeem.
        appleMiniCard.SetActive(false);
        googleMiniCard.SetActive(true);
        scroolCardsApple.SetActive(false);
        scrollCardsGoogle.SetActive(true);
        scrollCardsAmazon.SetActive(false);

        appleCardBig.SetActive(false);
        googleCardBig.SetActive(true);
        amazonCardBig.SetActive(false);

        // Re-fetched because a tab click may have pointed scrollSnap at another group.
        scrollSnap = scrollCardsGoogle.transform.Find("ScrollSnap").GetComponent<ScrollSnapRect>();

        // Looked up by name only after scrollCardsGoogle was activated above, because
        // GameObject.Find skips inactive objects. Children 0 to 2 are the tier 1 to 3 slots.
        GameObject cards = GameObject.Find("ContentCardsGoogle").gameObject;

        var cardG1 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 33).FirstOrDefault();
        Transform card1Tr = cards.transform.GetChild(0).transform;
        CheckCard(card1Tr, cardG1, 1);

        var cardG2 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 36).FirstOrDefault();
        Transform card2Tr = cards.transform.GetChild(1).transform;
        CheckCard(card2Tr, cardG2, 2);

        var cardG3 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 39).FirstOrDefault();
        Transform card3Tr = cards.transform.GetChild(2).transform;
        CheckCard(card3Tr, cardG3, 3);

        // _currentPage is zero-based, so it indexes googleCards directly, while CheckCard takes
        // the one-based tier.
        currentGiftCardSubtype = googleCards[scrollSnap._currentPage];
        var cardG = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == currentGiftCardSubtype).FirstOrDefault();

        CheckCard(googleCardBig.transform, cardG, (scrollSnap._currentPage+1));
    }

    public void OnBtnTermsClick()
    {
        termsPanel.SetActive(true);
    }

    public void OnBtnTermsCloseClick()
    {
        termsPanel.SetActive(false);
    }

    /// <summary>
    /// Switches to the google group. It clears stop so Update redraws the large card for this
    /// group's page, points scrollSnap at this group's pager and redraws the three small slots from
    /// the current list. Activation comes before the name lookup so the content object can be
    /// found.
    /// </summary>
    public void OnBtnGoogleClick()
    {

        stop = false;
        scroolCardsApple.SetActive(false);
        scrollCardsGoogle.SetActive(true);
        scrollCardsAmazon.SetActive(false);
        scrollSnap = scrollCardsGoogle.transform.Find("ScrollSnap").GetComponent<ScrollSnapRect>();
        appleCardBig.SetActive(false);
        googleCardBig.SetActive(true);
        amazonCardBig.SetActive(false);

        GameObject cards = GameObject.Find("ContentCardsGoogle").gameObject;

        var card1 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 33).FirstOrDefault();
        Transform card1Tr = cards.transform.GetChild(0).transform;
        CheckCard(card1Tr, card1, 1);

        var card2 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 36).FirstOrDefault();
        Transform card2Tr = cards.transform.GetChild(1).transform;
        CheckCard(card2Tr, card2, 2);

        var card3 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 39).FirstOrDefault();
        Transform card3Tr = cards.transform.GetChild(2).transform;
        CheckCard(card3Tr, card3, 3);
    }

    /// <summary>
    /// Same switch as OnBtnGoogleClick for the scroolCardsApple group and subtypes 23, 34 and 37.
    /// </summary>
    public void OnBtnAppleClick()
    {
        stop = false;
        scroolCardsApple.SetActive(true);
        scrollCardsGoogle.SetActive(false);
        scrollCardsAmazon.SetActive(false);
        scrollSnap = scroolCardsApple.transform.Find("ScrollSnap").GetComponent<ScrollSnapRect>();
        appleCardBig.SetActive(true);
        googleCardBig.SetActive(false);
        amazonCardBig.SetActive(false);

        GameObject cards = GameObject.Find("ContentCardsApple").gameObject;

        var card1 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 23).FirstOrDefault();
        Transform card1Tr = cards.transform.GetChild(0).transform;
        CheckCard(card1Tr, card1, 1);

        var card2 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 34).FirstOrDefault();
        Transform card2Tr = cards.transform.GetChild(1).transform;
        CheckCard(card2Tr, card2, 2);

        var card3 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 37).FirstOrDefault();
        Transform card3Tr = cards.transform.GetChild(2).transform;
        CheckCard(card3Tr, card3, 3);
    }

    /// <summary>
    /// Same switch as OnBtnGoogleClick for the scrollCardsAmazon group and subtypes 24, 35 and 38.
    /// </summary>
    public void OnBtnAmazonClick()
    {
        stop = false;
        scroolCardsApple.SetActive(false);
        scrollCardsGoogle.SetActive(false);
        scrollCardsAmazon.SetActive(true);
        scrollSnap = scrollCardsAmazon.transform.Find("ScrollSnap").GetComponent<ScrollSnapRect>();

        appleCardBig.SetActive(false);
        googleCardBig.SetActive(false);
        amazonCardBig.SetActive(true);

        GameObject cards = GameObject.Find("ContentCardsAmazon").gameObject;

        var card1 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 24).FirstOrDefault();
        Transform card1Tr = cards.transform.GetChild(0).transform;
        CheckCard(card1Tr, card1, 1);

        var card2 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 35).FirstOrDefault();
        Transform card2Tr = cards.transform.GetChild(1).transform;
        CheckCard(card2Tr, card2, 2);

        var card3 = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == 38).FirstOrDefault();
        Transform card3Tr = cards.transform.GetChild(2).transform;
        CheckCard(card3Tr, card3, 3);
    }

    /// <summary>
    /// Redraws one card view from a GiftCard. For each color it hides every slot child, shows a
    /// fill image chosen from the count, and writes count over limit in child 6 or shows child 5
    /// when that color is full. It then writes the 24-hour countdown and the percent of the tier
    /// total, and toggles the Card's child 8 on completion. The tier chooses the limits; a tier
    /// outside 1 to 3 keeps limits of 1 and skips the percent block.
    /// </summary>
    public void CheckCard(Transform card, GiftCard giftCard, int tier)
    {

        // Time left in a 24-hour window: elapsed time is the UTC clock less timeDiffNow less
        // start_time. Example: a start_time 3 hours before the adjusted clock leaves 21 hours,
        // printed as 00d 21h 00m 00s.
        var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - giftCard.start_time);

        var colorsPieces = new string[] { "Red", "Blue", "Yellow", "Pink", "Black" };
        // Fallback limits, kept only when the tier is not 1, 2 or 3.
        var maxPieces = new float[] { 1, 1, 1, 1, 1 };

        // The card needs a Card child holding Red, Blue, Yellow, Pink and Black slots plus a
        // PercentText.
        Transform cardBg = card.Find("Card");
        float totalItens = 0;


        if (tier == 1)
        {
            // Same values as row 0 of maxPiecesAll, which OnBtnColorPieceClick uses for its limit
            // check, so the two tables have to change together.
            maxPieces = new float[] { 10 , 5, 3, 2, 5 };
        }
        else if (tier == 2)
        {
            maxPieces = new float[] { 25, 15, 10, 5, 3 };
        }
        else if (tier == 3)
        {
            maxPieces = new float[] { 50, 30, 20, 8, 2 };
        }


        // Index i follows colorsPieces, so one index picks the count field, the slot name and the
        // limit.
        for (int i = 0; i < 5; i++)
        {
            int numColor = 0;
            if (i == 0)
            {
                numColor = giftCard.red_count;
            }
            else if (i == 1)
            {
                numColor = giftCard.blue_count;
            }
            else if (i == 2)
            {
                numColor = giftCard.yellow_count;
            }
            else if (i == 3)
            {
                numColor = giftCard.pink_count;
            }
            else if (i == 4)
            {
                numColor = giftCard.black_count;
            }

            // The sum of the five counts drives the percent, the completion marker and whether the
            // countdown is shown.
            totalItens += numColor;

            //disable all colors
            for (int c = 0; c < cardBg.Find(colorsPieces[i]).childCount; c++)
            {
                // Every child starts hidden so that only the images chosen below stay on after a
                // count drops or rises.
                cardBg.Find(colorsPieces[i]).GetChild(c).gameObject.SetActive(false);
            }


            //calcule color piece
            int index = Mathf.FloorToInt(numColor / (maxPieces[i] / 5)) - 1;

            // The index is floor(count / (limit / 5)) - 1, which splits each color into five steps
            // on children 0 to 4; below one fifth it is -1 and no fill shows. Example: tier 1 red,
            // limit 10, count 4 gives 4 / 2 = 2, so index 1, and count 10 gives index 4. Pink,
            // limit 2, count 1 gives 1 / 0.4 = 2.5, which floors to 2, so index 1.
            if (index >= 0)
            {
                cardBg.Find(colorsPieces[i]).GetChild(index).gameObject.SetActive(true);
                cardBg.Find(colorsPieces[i]).GetChild(6).gameObject.SetActive(true);
                cardBg.Find(colorsPieces[i]).GetChild(6).GetComponent<Text>().text = numColor + "/" + maxPieces[i];
            }
            else
            {
                cardBg.Find(colorsPieces[i]).GetChild(6).gameObject.SetActive(true);
                cardBg.Find(colorsPieces[i]).GetChild(6).GetComponent<Text>().text = numColor + "/" + maxPieces[i];
            }

            // When a color reaches its limit, the count text is replaced by child 5.
            if (numColor == maxPieces[i])
            {
                cardBg.Find(colorsPieces[i]).GetChild(6).gameObject.SetActive(false);
                cardBg.Find(colorsPieces[i]).GetChild(5).gameObject.SetActive(true);
            }
        }

        // A Unity object tests true only if it exists, so cards without an ExpirationTimeText skip
        // this. A card holding no pieces shows dashes instead of a countdown.
        if (card.Find("ExpirationTimeText") && totalItens != 0) { 
            card.Find("ExpirationTimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);
        }
        else if (card.Find("ExpirationTimeText") && totalItens == 0)
        {
            card.Find("ExpirationTimeText").GetComponent<Text>().text = "-- -- -- --";
        }


        // The divisors 25, 58 and 110 are the row sums of the per-color limits. Example: tier 1
        // with 10 pieces gives 10 / 25 * 100 = 40%.
        if (tier == 1)
        {
            if (card.Find("PercentCompleteText"))
            {
                card.Find("PercentCompleteText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 25) * 100) + "%";
            }
           
            // PercentText under Card is required, while PercentCompleteText on the outer card is
            // optional.
            cardBg.Find("PercentText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 25) * 100) + "%";

            if (totalItens == 25)
            {
               // Only a Card with exactly nine children has the child 8 marker; it is shown only
               // when every piece of the tier is in.
               if(cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(true);
            }
            else
            {
                if (cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(false);
            }
        }

        else if (tier == 2)
        {
            if (card.Find("PercentCompleteText"))
            {
                card.Find("PercentCompleteText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 58) * 100) + "%";
            }
            
            cardBg.Find("PercentText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 58) * 100) + "%";

            if (totalItens == 58)
            {
                if (cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(true);
            }
            else
            {
                if (cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(false);
            }
        }

        else if (tier == 3)
        {
            if (card.Find("PercentCompleteText"))
            {
                card.Find("PercentCompleteText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 110) * 100) + "%";
            }
            
            cardBg.Find("PercentText").GetComponent<Text>().text = Mathf.RoundToInt((totalItens / 110) * 100) + "%";

            if (totalItens == 110)
            {
                if (cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(true);
            }
            else
            {
                if (cardBg.childCount == 9) cardBg.GetChild(8).gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Opens the apply screen for the tapped piece and the card shown large. It reads the item id
    /// and subtype stored in the button's name and tag, picks the preview card for the group that
    /// holds currentGiftCardSubtype, and sets its price and tier from the subtype's position in
    /// that group. It then redraws the preview with CheckCard. If that color is already at its tier
    /// limit, the screen closes again, so a full color cannot take another piece.
    /// </summary>
    public void OnBtnColorPieceClick(GameObject button)
    {
        // int.Parse throws unless the name is numeric; OnGetInventoryOk renames each button to its
        // item id for this reason.
        currentColorPieceItemId = int.Parse(button.name);
        currentColorPieceSubtype = int.Parse(button.tag);

        applyColorPieceScreen.SetActive(true);
        // Piece subtypes 18 to 22 map to sprite indexes 0 to 4.
        applyColorPieceScreen.transform.Find("ColorPieceImage").GetComponent<Image>().sprite = ColorPieceSprites[currentColorPieceSubtype - 18];

        GameObject giftCard = null;

        // Taken from the current list before the preview is drawn, so the counts shown and checked
        // are those of the last OnGetGiftCardsOk.
        var giftCardItem = GameManager.Instance.playerData.giftCardsList.Where(i => i.item_subtype_id == currentGiftCardSubtype).FirstOrDefault();

        int tier = 0;

        // The three previews share the screen, so the chosen one is shown below and the other two
        // are hidden here. The position in the subtype array sets both the price label and the
        // tier.
        if (appleCards.Contains(currentGiftCardSubtype))
        {
            giftCard = applyColorPieceScreen.transform.GetChild(6).gameObject;
            applyColorPieceScreen.transform.GetChild(7).gameObject.SetActive(false);
            applyColorPieceScreen.transform.GetChild(8).gameObject.SetActive(false);

            if (currentGiftCardSubtype == appleCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == appleCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == appleCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }

        }
        else if (googleCards.Contains(currentGiftCardSubtype))
        {
            giftCard = applyColorPieceScreen.transform.GetChild(7).gameObject;
            applyColorPieceScreen.transform.GetChild(6).gameObject.SetActive(false);
            applyColorPieceScreen.transform.GetChild(8).gameObject.SetActive(false);

            if (currentGiftCardSubtype == googleCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == googleCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == googleCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }
        }
        else if (amazonCards.Contains(currentGiftCardSubtype))
        {
            giftCard = applyColorPieceScreen.transform.GetChild(8).gameObject;
            applyColorPieceScreen.transform.GetChild(7).gameObject.SetActive(false);
            applyColorPieceScreen.transform.GetChild(6).gameObject.SetActive(false);

            if (currentGiftCardSubtype == amazonCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == amazonCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == amazonCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }
        }

        giftCard.SetActive(true);

        // The preview is redrawn with the current counts before the limit check below.
        CheckCard(giftCard.transform, giftCardItem, tier);

        // Compares the limit for this tier and color with the card's count. Example: for tier 2
        // blue, maxPiecesAll[1, 1] is 15, so a blue_count of 15 closes the screen at once.
        if (currentColorPieceSubtype == 18)
        {
            if (maxPiecesAll[tier - 1, 0] == giftCardItem.red_count)
            {
                applyColorPieceScreen.SetActive(false);
            }
        }
        else if (currentColorPieceSubtype == 19)
        {
            if (maxPiecesAll[tier - 1, 1] == giftCardItem.blue_count)
            {
                applyColorPieceScreen.SetActive(false);
            }
        }
        else if (currentColorPieceSubtype == 20)
        {
            if (maxPiecesAll[tier - 1, 2] == giftCardItem.yellow_count)
            {
                applyColorPieceScreen.SetActive(false);
            }
        }
        else if (currentColorPieceSubtype == 21)
        {
            if (maxPiecesAll[tier - 1, 3] == giftCardItem.pink_count)
            {
                applyColorPieceScreen.SetActive(false);
            }
        }
        else if (currentColorPieceSubtype == 22)
        {
            if (maxPiecesAll[tier - 1, 4] == giftCardItem.black_count)
            {
                applyColorPieceScreen.SetActive(false);
            }
        }

    }

    public void OnBtnCloseColorPieceScreen()
    {
        applyColorPieceScreen.SetActive(false);
    }

    /// <summary>
    /// Sends the spend for the current card and the chosen piece, then requests fresh cards and
    /// inventory. The replies rebuild the view through OnGetGiftCardsOk and OnGetInventoryOk. The
    /// piece list stays hidden until that rebuild, and stop is cleared so Update redraws the large
    /// card.
    /// </summary>
    public void OnBtnSpendColorPieceClick()
    {
        GameManager.Instance.server.SpendColorPiece(currentGiftCardSubtype, currentColorPieceItemId);
        applyColorPieceScreen.SetActive(false);
        GameManager.Instance.server.GetGiftCardsList();
        GameManager.Instance.server.GetInventory();

        scrollColorPieces.SetActive(false);
        stop = false;
    }

    /// <summary>
    /// Sends the redeem request for the current card and shows the redeemed screen with its group's
    /// preview right away, without waiting for the reply. OnRedeemCardError hides the screen again
    /// if the server reports an error.
    /// </summary>
    public void OnBtnRedeemClick()
    {
        GameManager.Instance.server.RedeemCard(currentGiftCardSubtype);
        redeemedCardScreen.SetActive(true);
        GameObject giftCard = null;
        int tier = 0;

        if (appleCards.Contains(currentGiftCardSubtype))
        {
            giftCard = redeemedCardScreen.transform.GetChild(5).gameObject;
            redeemedCardScreen.transform.GetChild(6).gameObject.SetActive(false);
            redeemedCardScreen.transform.GetChild(7).gameObject.SetActive(false);

            if (currentGiftCardSubtype == appleCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == appleCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == appleCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }

        }
        else if (googleCards.Contains(currentGiftCardSubtype))
        {
            giftCard = redeemedCardScreen.transform.GetChild(6).gameObject;
            redeemedCardScreen.transform.GetChild(5).gameObject.SetActive(false);
            redeemedCardScreen.transform.GetChild(7).gameObject.SetActive(false);

            if (currentGiftCardSubtype == googleCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == googleCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == googleCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }

        }
        else if (amazonCards.Contains(currentGiftCardSubtype))
        {
            giftCard = redeemedCardScreen.transform.GetChild(7).gameObject;
            redeemedCardScreen.transform.GetChild(6).gameObject.SetActive(false);
            redeemedCardScreen.transform.GetChild(5).gameObject.SetActive(false);

            if (currentGiftCardSubtype == amazonCards[0])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "25";
                tier = 1;
            }
            else if (currentGiftCardSubtype == amazonCards[1])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "50";
                tier = 2;
            }
            else if (currentGiftCardSubtype == amazonCards[2])
            {
                giftCard.transform.GetChild(0).Find("BigPriceLabel").GetComponent<Text>().text = "100";
                tier = 3;
            }
        }

        // Only the chosen preview is activated; its counts are not redrawn here.
        giftCard.SetActive(true);
    }

    /// <summary>
    /// Closing the redeemed screen asks for fresh cards and inventory so the view reloads after the
    /// redeem. The piece list stays hidden until the inventory reply rebuilds it.
    /// </summary>
    public void OnBtnRedeemScreenCloseClick()
    {
        redeemedCardScreen.SetActive(false);

        GameManager.Instance.server.GetGiftCardsList();
        GameManager.Instance.server.GetInventory();
        scrollColorPieces.SetActive(false);
    }

    /// <summary>
    /// Only logs the reply; the view is refreshed by the requests OnBtnSpendColorPieceClick sends
    /// after the spend.
    /// </summary>
    public void OnSpendColorPieceOk(System.Object sender, EventArgs e)
    {
        JsonEventArg js = (JsonEventArg)e;
        Debug.Log("OnSpendColorPieceOk: " + js.json.ToString());
    }

    /// <summary>
    /// Only logs; the apply screen was already closed when the spend was sent.
    /// </summary>
    public void OnSpendColorPieceError(System.Object sender, EventArgs e)
    {
        JsonEventArg js = (JsonEventArg)e;
        Debug.Log("OnSpendColorPieceError: " + js.json.ToString());
    }

    /// <summary>
    /// Rebuilds the piece list from playerData.ColorPieces, not from the event payload. It adds one
    /// button per color that has pieces with giftcardID 0, showing how many there are and the
    /// countdown of the oldest. If ColorPieces is empty, the placeholder prefab is added instead;
    /// if every piece has a nonzero giftcardID, no button is added at all.
    /// </summary>
    public void OnGetInventoryOk(System.Object sender, EventArgs e)
    {
        Debug.Log("inside OnGetInventoryOk GiftCardMney");

        int childs = colorPiecesContent.transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            // Destroy takes effect only at the end of the frame, so DetachChildren is what empties
            // the content now and keeps the old buttons out of the new list.
            GameObject.Destroy(colorPiecesContent.transform.GetChild(i).gameObject);
        }
        colorPiecesContent.transform.DetachChildren();


        if (GameManager.Instance.playerData.ColorPieces.Count == 0)
        {
            // Reached only when the inventory has no pieces at all; this branch does not show
            // scrollColorPieces.
            GameObject obj = GameObject.Instantiate(noColorPiecesPrefab);
            obj.transform.SetParent(colorPiecesContent.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            scrollColorPieces.SetActive(false);

            // Pieces with giftcardID 0 are the ones counted as free to apply.
            if (GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Red && i.giftcardID == 0).Count() > 0) //Red
            {
                // The oldest free red piece by buyTime: its id goes into the button so a tap
                // spends that piece, and its buyTime drives the countdown.
                InventoryItem item = (from itemSort in GameManager.Instance.playerData.ColorPieces where itemSort.subType == ItemSubType.Red && itemSort.giftcardID == 0 orderby itemSort.buyTime ascending select itemSort).First();

                GameObject clone = GameObject.Instantiate(colorPiecePrefab);
                clone.name = "RedPiece";

                clone.transform.Find("ColorImage").GetComponent<Image>().sprite = ColorPieceSprites[0];
                clone.transform.Find("SplashText").GetComponent<Text>().text = "x" + GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Red && i.giftcardID == 0).Count();

                // The same 24-hour countdown as in CheckCard, measured from the oldest piece's
                // buyTime.
                var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - item.buyTime);

                clone.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);

                // Overwrites the temporary name, because OnBtnColorPieceClick parses the name as
                // the item id and the tag as the subtype.
                clone.name = "" + item.itemID;
                clone.tag = "" + (int)item.subType;

                clone.transform.SetParent(colorPiecesContent.transform);
                clone.transform.localScale = new Vector3(1f, 1f, 1f);


                // clone is local to this block, so each listener passes its own button.
                clone.GetComponent<Button>().onClick.AddListener(() => { OnBtnColorPieceClick(clone); });

            }

            // Blue, yellow, pink and black repeat the red block with sprites 1 to 4.
            if (GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Blue && i.giftcardID == 0).Count() > 0) //Blue
            {
                InventoryItem itemBlue = (from itemSort in GameManager.Instance.playerData.ColorPieces where itemSort.subType == ItemSubType.Blue && itemSort.giftcardID == 0 orderby itemSort.buyTime ascending select itemSort).First();
                GameObject blueClone = GameObject.Instantiate(colorPiecePrefab);
                blueClone.name = "BluePiece";

                blueClone.transform.Find("ColorImage").GetComponent<Image>().sprite = ColorPieceSprites[1];
                blueClone.transform.Find("SplashText").GetComponent<Text>().text = "x" + GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Blue && i.giftcardID == 0).Count();

                var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - itemBlue.buyTime);

                blueClone.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);

                blueClone.name = "" + itemBlue.itemID;
                blueClone.tag = "" + (int)itemBlue.subType;

                blueClone.transform.SetParent(colorPiecesContent.transform);
                blueClone.transform.localScale = new Vector3(1f, 1f, 1f);

                blueClone.GetComponent<Button>().onClick.AddListener(() => { OnBtnColorPieceClick(blueClone); });
            }

            if (GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Yellow && i.giftcardID == 0).Count() > 0) //Yellow
            {
                InventoryItem itemYellow = (from itemSort in GameManager.Instance.playerData.ColorPieces where itemSort.subType == ItemSubType.Yellow && itemSort.giftcardID == 0 orderby itemSort.buyTime ascending select itemSort).First();
                GameObject clone = GameObject.Instantiate(colorPiecePrefab);
                clone.name = "YellowPiece";

                clone.transform.Find("ColorImage").GetComponent<Image>().sprite = ColorPieceSprites[2];
                clone.transform.Find("SplashText").GetComponent<Text>().text = "x" + GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Yellow && i.giftcardID == 0).Count();

                var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - itemYellow.buyTime);

                clone.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);

                clone.name = "" + itemYellow.itemID;
                clone.tag = "" + (int)itemYellow.subType;

                clone.transform.SetParent(colorPiecesContent.transform);
                clone.transform.localScale = new Vector3(1f, 1f, 1f);

                clone.GetComponent<Button>().onClick.AddListener(() => { OnBtnColorPieceClick(clone); });
            }

            if (GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Pink && i.giftcardID == 0).Count() > 0) //Pink
            {
                InventoryItem itemPink = (from itemSort in GameManager.Instance.playerData.ColorPieces where itemSort.subType == ItemSubType.Pink && itemSort.giftcardID == 0 orderby itemSort.buyTime ascending select itemSort).First();
                GameObject clone = GameObject.Instantiate(colorPiecePrefab);
                clone.name = "PinkPiece";

                clone.transform.Find("ColorImage").GetComponent<Image>().sprite = ColorPieceSprites[3];
                clone.transform.Find("SplashText").GetComponent<Text>().text = "x" + GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Pink && i.giftcardID == 0).Count();

                var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - itemPink.buyTime);

                clone.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);

                clone.name = "" + itemPink.itemID;
                clone.tag = "" + (int)itemPink.subType;

                clone.transform.SetParent(colorPiecesContent.transform);
                clone.transform.localScale = new Vector3(1f, 1f, 1f);

                clone.GetComponent<Button>().onClick.AddListener(() => { OnBtnColorPieceClick(clone); });
            }

            if (GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Black && i.giftcardID == 0).Count() > 0) //Black
            {
                InventoryItem itemBlack = (from itemSort in GameManager.Instance.playerData.ColorPieces where itemSort.subType == ItemSubType.Black && itemSort.giftcardID == 0 orderby itemSort.buyTime ascending select itemSort).First();
                GameObject clone = GameObject.Instantiate(colorPiecePrefab);
                clone.name = "BlackPiece";

                clone.transform.Find("ColorImage").GetComponent<Image>().sprite = ColorPieceSprites[4];
                clone.transform.Find("SplashText").GetComponent<Text>().text = "x" + GameManager.Instance.playerData.ColorPieces.Where(i => i.subType == ItemSubType.Black && i.giftcardID == 0).Count();

                var end = new TimeSpan(24, 0, 0) - (DateTime.UtcNow - GameManager.Instance.timeDiffNow - itemBlack.buyTime);

                clone.transform.Find("TimeText").GetComponent<Text>().text = string.Format("{0:D2}d {1:D2}h {2:D2}m {3:D2}s", end.Days, end.Hours, end.Minutes, end.Seconds);

                clone.name = "" + itemBlack.itemID;
                clone.tag = "" + (int)itemBlack.subType;

                clone.transform.SetParent(colorPiecesContent.transform);
                clone.transform.localScale = new Vector3(1f, 1f, 1f);

                clone.GetComponent<Button>().onClick.AddListener(() => { OnBtnColorPieceClick(clone); });
            }

            // Shown only after all buttons are in place.
            scrollColorPieces.SetActive(true);
        }

    }


    /// <summary>
    /// Only logs; the redeemed screen was already shown by OnBtnRedeemClick.
    /// </summary>
    public void OnRedeemCardOk(System.Object sender, EventArgs e)
    {
        JsonEventArg js = (JsonEventArg)e;
        Debug.Log("OnRedeemCardOk: " + js.json.ToString());
    }

    /// <summary>
    /// Hides the redeemed screen that OnBtnRedeemClick showed before the reply came.
    /// </summary>
    public void OnRedeemCardError(System.Object sender, EventArgs e)
    {
        JsonEventArg js = (JsonEventArg)e;
        Debug.Log("OnRedeemCardError: " + js.json.ToString());
        redeemedCardScreen.SetActive(false);
    }
}
