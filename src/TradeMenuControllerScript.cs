/*
 * Runs the market trade panel. Start finds the panel's labels and input fields by their names in
 * the scene and copies the global buy and sell prices. AssignTradeValues later loads a selected
 * building's stock, its shared cap and fresh prices, then redraws the labels. The Sell and Buy
 * methods read the quantity typed in a resource's input field and check it against the player's
 * global stock or gold and the building's stock. They then move resources and gold between
 * GlobalResources and the building's MarketCode or ShopCode component. Hover handlers start
 * coroutines that rewrite a tooltip every 0.2 seconds and stop them on exit, and a failed trade
 * plays a sound and briefly turns that resource's storage label red.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the panel's own object. OpenTradeMenu and CloseTradeMenu read and write the CanvasGroup
/// on this object, so the object must carry one.
/// </summary>
public class TradeMenuControllerScript : MonoBehaviour
{
    public GameObject tradeMenu;
    /// <summary>
    /// The building the panel is trading with. AssignTradeValues sets it and ResetValues clears it.
    /// Every Sell and Buy method reads its name and components, so it must be set before any of
    /// them runs.
    /// </summary>
    public GameObject selectedBuilding;

    /// <summary>
    /// Tooltip object shown near the pointer. Its CanvasGroup alpha shows or hides it, and its
    /// child Text holds the message written by the hover coroutines.
    /// </summary>
    public GameObject mouseTextInfo;
    /// <summary>
    /// Its inGameSoundControllerScript plays the success and failure sounds for every trade.
    /// </summary>
    public GameObject inGameSoundController;
    /// <summary>
    /// Capacity passed in by AssignTradeValues. The storage labels show it as the second number for
    /// all four resources.
    /// </summary>
    public int marketStoreCap;

    //COROUTINES
    private Coroutine foodSellingCoroutine,
    woodSellingCoroutine,
    stoneSellingCoroutine,
    metalSellingCoroutine,
    foodBuyingCoroutine,
    woodBuyingCoroutine,
    stoneBuyingCoroutine,
    metalBuyingCoroutine;
    //FOOD
    public GameObject foodResourceLine;
    /// <summary>
    /// Shows the sell price and then the buy price, as written by ResetDisplayedValues.
    /// </summary>
    public Text foodPriceText;
    /// <summary>
    /// Shows the stored amount against the cap. FoodSellError also tints it red for a moment when a
    /// food trade fails.
    /// </summary>
    public Text foodStorage;
    /// <summary>
    /// Gold per unit the player pays when buying food. It is copied from GlobalResources in Start
    /// and again on every AssignTradeValues call.
    /// </summary>
    public float foodBuyPrice;
    /// <summary>
    /// Gold per unit the player receives when selling food.
    /// </summary>
    public float foodSellPrice;
    /// <summary>
    /// Cached stock of the selected building. Only the sale cap check and the label read it; buying
    /// checks the building's live field instead.
    /// </summary>
    public int foodStoreAmount;
    /// <summary>
    /// AssignTradeValues sets it to the same value as marketStoreCap. It is zero after ResetValues,
    /// so every sale fails until values are assigned again.
    /// </summary>
    public int foodStoreCap;
    /// <summary>
    /// Parent of the quantity InputField. The code reaches the field through
    /// GetComponentInChildren, so the field may sit on this object or on a child.
    /// </summary>
    public GameObject foodInputText;

    //WOOD
    public GameObject woodResourceLine;
    /// <summary>
    /// These wood fields play the same roles as the food fields above, with WoodSellError tinting
    /// woodStorage.
    /// </summary>
    public Text woodPriceText;
    public Text woodStorage;
    public float woodBuyPrice;
    public float woodSellPrice;
    public int woodStoreAmount;
    public int woodStoreCap;
    public GameObject woodInputText;

    //STONE
    public GameObject stoneResourceLine;
    /// <summary>
    /// These stone fields mirror the food fields, with StoneSellError tinting stoneStorage.
    /// </summary>
    public Text stonePriceText;
    public Text stoneStorage;
    public float stoneBuyPrice;
    public float stoneSellPrice;
    public int stoneStoreAmount;
    public int stoneStoreCap;
    public GameObject stoneInputText;

    //METAL
    public GameObject metalResourceLine;
    /// <summary>
    /// These metal fields mirror the food fields, with MetalSellError tinting metalStorage.
    /// </summary>
    public Text metalPriceText;
    public Text metalStorage;
    public float metalBuyPrice;
    public float metalSellPrice;
    public int metalStoreAmount;
    public int metalStoreCap;
    public GameObject metalInputText;

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find matches exact names and returns only active objects. Each named object
        // must therefore exist and be active when Start runs, or the GetComponent calls below fail
        // on a null result.
        tradeMenu = GameObject.Find("marketTradeBox");
        mouseTextInfo = GameObject.Find("mouseHoverInfo");
        inGameSoundController = GameObject.Find("inGameSoundController");

        //FOOD
        foodResourceLine = GameObject.Find("FoodResource");
        // GetComponent<Text> is called on the found object itself, so each named label object must
        // carry its own Text component, not hold one on a child.
        foodPriceText = GameObject.Find("TradeFoodPrice").GetComponent<Text>();
        foodStorage = GameObject.Find("TradeFoodCapacityText").GetComponent<Text>();
        foodInputText = GameObject.Find("FoodInputField");

        //WOOD
        woodResourceLine = GameObject.Find("WoodResource");
        woodPriceText = GameObject.Find("TradeWoodPrice").GetComponent<Text>();
        woodStorage = GameObject.Find("TradeWoodCapacityText").GetComponent<Text>();
        woodInputText = GameObject.Find("WoodInputField");

        //STONE
        stoneResourceLine = GameObject.Find("StoneResource");
        stonePriceText = GameObject.Find("TradeStonePrice").GetComponent<Text>();
        stoneStorage = GameObject.Find("TradeStoneCapacityText").GetComponent<Text>();
        stoneInputText = GameObject.Find("StoneInputField");

        //METAL
        metalResourceLine = GameObject.Find("MetalResource");
        metalPriceText = GameObject.Find("TradeMetalPrice").GetComponent<Text>();
        metalStorage = GameObject.Find("TradeMetalCapacityText").GetComponent<Text>();
        metalInputText = GameObject.Find("MetalInputField");

        // Prices are copied by value. Later changes to the GlobalResources prices reach this panel
        // only when AssignTradeValues copies them again.
        foodBuyPrice = GlobalResources.marketFoodBuyPrice;
        foodSellPrice = GlobalResources.marketFoodSellPrice;
        woodBuyPrice = GlobalResources.marketWoodBuyPrice;
        woodSellPrice = GlobalResources.marketWoodSellPrice;
        stoneBuyPrice = GlobalResources.marketStoneBuyPrice;
        stoneSellPrice = GlobalResources.marketStoneSellPrice;
        metalBuyPrice = GlobalResources.marketMetalBuyPrice;
        metalSellPrice = GlobalResources.marketMetalSellPrice;
    }

    // Update is called once per frame
    void Update()
    {

    }


    //HOVERS
    public void OnTradeButtonHover()
    {
        // Both flags stay false for as long as the pointer rests on the trade button.
        // OnTradeButtonHoverExit sets both back to true, so the two handlers must be wired as a
        // pair.
        GlobalResources.canTradeUI = false;
        GlobalResources.canInteractWithWorld = false;
    }

    public void OnTradeButtonHoverExit()
    {
        GlobalResources.canTradeUI = true;
        GlobalResources.canInteractWithWorld = true;
    }

    public void OnFoodSellButtonHover()
    {

        // Keeps the handle so that OnFoodSellButtonHoverExit can stop this exact coroutine.
        foodSellingCoroutine = StartCoroutine(FoodSellCoroutine());
    }

    public void OnFoodSellButtonHoverExit()
    {
        // The loop is stopped before the tooltip is hidden. If it kept running, its next tick
        // within 0.2 seconds would set alpha back to 1 and refill the text.
        StopCoroutine(foodSellingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnFoodBuyButtonHover()
    {
        // Each buy and sell button for each resource follows the same pattern. The hover starts a
        // tooltip loop and stores its handle, and the exit stops that loop, then hides and empties
        // the tooltip.
        foodBuyingCoroutine = StartCoroutine(FoodBuyCoroutine());
    }

    public void OnFoodBuyButtonHoverExit()
    {
        StopCoroutine(foodBuyingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnWoodSellButtonHover()
    {
        woodSellingCoroutine = StartCoroutine(WoodSellCoroutine());
    }

    public void OnWoodSellButtonHoverExit()
    {
        StopCoroutine(woodSellingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnWoodBuyButtonHover()
    {
        woodBuyingCoroutine = StartCoroutine(WoodBuyCoroutine());
    }

    public void OnWoodBuyButtonHoverExit()
    {
        StopCoroutine(woodBuyingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnStoneSellButtonHover()
    {
        stoneSellingCoroutine = StartCoroutine(StoneSellCoroutine());
    }

    public void OnStoneSellButtonHoverExit()
    {
        StopCoroutine(stoneSellingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnStoneBuyButtonHover()
    {
        stoneBuyingCoroutine = StartCoroutine(StoneBuyCoroutine());
    }

    public void OnStoneBuyButtonHoverExit()
    {
        StopCoroutine(stoneBuyingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnMetalSellButtonHover()
    {
        metalSellingCoroutine = StartCoroutine(MetalSellCoroutine());
    }

    public void OnMetalSellButtonHoverExit()
    {
        StopCoroutine(metalSellingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }

    public void OnMetalBuyButtonHover()
    {
        metalBuyingCoroutine = StartCoroutine(MetalBuyCoroutine());
    }

    public void OnMetalBuyButtonHoverExit()
    {
        StopCoroutine(metalBuyingCoroutine);
        mouseTextInfo.GetComponent<CanvasGroup>().alpha = 0;
        mouseTextInfo.GetComponentInChildren<Text>().text = string.Empty;
    }


    //TRADE MENU CONTROLS


    public void OpenTradeMenu()
    {
        // Works as a toggle. The CanvasGroup's interactable flag marks the menu as open, so a
        // second call closes the menu and clears the selection.
        if (GetComponent<CanvasGroup>().interactable)
        {
            CloseTradeMenu();
        }
        else
        {
            // The three properties are set together. Setting alpha alone would leave the panel
            // unable to take clicks even though it is visible.
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    public void CloseTradeMenu()
    {
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<CanvasGroup>().alpha = 0;
        // ResetValues clears selectedBuilding, so any Sell or Buy call after closing needs a fresh
        // AssignTradeValues call first.
        ResetValues();
    }



    public void ResetValues()
    {
        // marketStoreCap and the prices are kept. Only the selection, the cached stock and the
        // per-resource caps are cleared. The labels keep their last text because
        // ResetDisplayedValues is not called here.
        selectedBuilding = null;
        foodStoreAmount = 0;
        woodStoreAmount = 0;
        stoneStoreAmount = 0;
        metalStoreAmount = 0;
        foodStoreCap = 0;
        woodStoreCap = 0;
        stoneStoreCap = 0;
        metalStoreCap = 0;
    }

    /// <summary>
    /// Loads one building into the panel. The stored amounts arrive as plain ints, so the panel's
    /// cached stock is a snapshot that changes only when this method is called again. The sale
    /// checks read that snapshot.
    /// </summary>
    public void AssignTradeValues(GameObject targetBuilding, int marketStorageCap, int marketFoodStored, int marketWoodStored, int marketStoneStored, int marketMetalStored)
    {
        foodBuyPrice = GlobalResources.marketFoodBuyPrice;
        foodSellPrice = GlobalResources.marketFoodSellPrice;
        woodBuyPrice = GlobalResources.marketWoodBuyPrice;
        woodSellPrice = GlobalResources.marketWoodSellPrice;
        stoneBuyPrice = GlobalResources.marketStoneBuyPrice;
        stoneSellPrice = GlobalResources.marketStoneSellPrice;
        metalBuyPrice = GlobalResources.marketMetalBuyPrice;
        metalSellPrice = GlobalResources.marketMetalSellPrice;
        selectedBuilding = targetBuilding;

        // One cap covers all four resources, and each per-resource cap below copies it.
        marketStoreCap = marketStorageCap;

        foodStoreCap = marketStoreCap;
        woodStoreCap = marketStoreCap;
        stoneStoreCap = marketStoreCap;
        metalStoreCap = marketStoreCap;

        foodStoreAmount = marketFoodStored;
        woodStoreAmount = marketWoodStored;
        stoneStoreAmount = marketStoneStored;
        metalStoreAmount = marketMetalStored;

        // The labels are refreshed here, which the selected building calls every frame, so they
        // show the stock after a trade.
        ResetDisplayedValues();
    }

    public void ResetDisplayedValues()
    {
        // Each price label reads as the sell price, then the buy price. For example, a sell price
        // of 2 and a buy price of 3.5 give "2 / 3.5".
        foodPriceText.text = foodSellPrice.ToString() + " / " + foodBuyPrice.ToString();
        woodPriceText.text = woodSellPrice.ToString() + " / " + woodBuyPrice.ToString();
        stonePriceText.text = stoneSellPrice.ToString() + " / " + stoneBuyPrice.ToString();
        metalPriceText.text = metalSellPrice.ToString() + " / " + metalBuyPrice.ToString();

        // Uses marketStoreCap rather than the per-resource caps, which hold the same value after
        // AssignTradeValues. For example, 40 food stored with a cap of 100 shows "40 / 100".
        foodStorage.text = foodStoreAmount.ToString() + " / " + marketStoreCap.ToString();
        woodStorage.text = woodStoreAmount.ToString() + " / " + marketStoreCap.ToString();
        stoneStorage.text = stoneStoreAmount.ToString() + " / " + marketStoreCap.ToString();
        metalStorage.text = metalStoreAmount.ToString() + " / " + marketStoreCap.ToString();
    }


    //SELLING


    public void SellFood()
    {
        // The building's name picks which component holds its stock. Exactly "market1" uses
        // MarketCode, and any other name uses ShopCode, so every other building traded with must
        // carry a ShopCode component.
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            // Text that is empty or not a whole number gives a quantity of 0. The quantity must be
            // above zero to pass the check below.
            int.TryParse(foodInputText.GetComponentInChildren<InputField>().text, out int foodTradeQty);

            // The stock check uses the panel's cached foodStoreAmount, while the sale adds to the
            // building's own marketFoodStored; the selected building's CheckIfSelected passes the
            // running total back through AssignTradeValues every frame.
            if (foodTradeQty > 0 && foodTradeQty <= GlobalResources.globalFood && foodStoreAmount + foodTradeQty <= foodStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                // The resource leaves the player and enters the building. The gold credited is
                // quantity times sell price with no rounding, so 7 food at 1.5 adds 10.5 gold.
                GlobalResources.globalFood -= foodTradeQty;
                selectedBuilding.GetComponent<MarketCode>().marketFoodStored += foodTradeQty;
                GlobalResources.globalGold += foodTradeQty * foodSellPrice;
            }
            else
            {
                // Every failed check (a zero or unparsable quantity, too little player food, or a
                // full building) gets the same sound and red flash. The player is not told which
                // check failed.
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(FoodSellError());
            }
        }
        else
        {
            // Shop branch. It runs the same parse, checks and updates as above, but writes the
            // stock to ShopCode.
            int.TryParse(foodInputText.GetComponentInChildren<InputField>().text, out int foodTradeQty);

            if (foodTradeQty > 0 && foodTradeQty <= GlobalResources.globalFood && foodStoreAmount + foodTradeQty <= foodStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalFood -= foodTradeQty;
                selectedBuilding.GetComponent<ShopCode>().marketFoodStored += foodTradeQty;
                GlobalResources.globalGold += foodTradeQty * foodSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(FoodSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as SellFood for wood. It parses the quantity, checks the player's
    /// wood and the building's free space, then moves wood into the building and gold to the
    /// player.
    /// </summary>
    public void SellWood()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            //Specific to Market
            int.TryParse(woodInputText.GetComponentInChildren<InputField>().text, out int woodTradeQty);

            // For example, a cached stock of 90 with a cap of 100 accepts 10, since 90 + 10 = 100,
            // but rejects 15, since that makes 105.
            if (woodTradeQty > 0 && woodTradeQty <= GlobalResources.globalWood && woodStoreAmount + woodTradeQty <= woodStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalWood -= woodTradeQty;
                selectedBuilding.GetComponent<MarketCode>().marketWoodStored += woodTradeQty;
                GlobalResources.globalGold += woodTradeQty * woodSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(WoodSellError());
            }
        }
        else
        {
            //Generic: Shop
            int.TryParse(woodInputText.GetComponentInChildren<InputField>().text, out int woodTradeQty);

            if (woodTradeQty > 0 && woodTradeQty <= GlobalResources.globalWood && woodStoreAmount + woodTradeQty <= woodStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalWood -= woodTradeQty;
                selectedBuilding.GetComponent<ShopCode>().marketWoodStored += woodTradeQty;
                GlobalResources.globalGold += woodTradeQty * woodSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(WoodSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as SellFood for stone, with failures flashing the stone storage
    /// label.
    /// </summary>
    public void SellStone()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(stoneInputText.GetComponentInChildren<InputField>().text, out int stoneTradeQty);

            // The player's stock is checked against GlobalResources.globalStone, so only stone the
            // player already holds can be sold.
            if (stoneTradeQty > 0 && stoneTradeQty <= GlobalResources.globalStone && stoneStoreAmount + stoneTradeQty <= stoneStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalStone -= stoneTradeQty;
                selectedBuilding.GetComponent<MarketCode>().marketStoneStored += stoneTradeQty;
                GlobalResources.globalGold += stoneTradeQty * stoneSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(StoneSellError());
            }
        }
        else
        {
            int.TryParse(stoneInputText.GetComponentInChildren<InputField>().text, out int stoneTradeQty);

            if (stoneTradeQty > 0 && stoneTradeQty <= GlobalResources.globalStone && stoneStoreAmount + stoneTradeQty <= stoneStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalStone -= stoneTradeQty;
                selectedBuilding.GetComponent<ShopCode>().marketStoneStored += stoneTradeQty;
                GlobalResources.globalGold += stoneTradeQty * stoneSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(StoneSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as SellFood for metal, with failures flashing the metal storage
    /// label.
    /// </summary>
    public void SellMetal()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(metalInputText.GetComponentInChildren<InputField>().text, out int metalTradeQty);

            // The three conditions are joined with &&, so a quantity of 0 from bad text stops at
            // the first test, before the stock and cap checks.
            if (metalTradeQty > 0 && metalTradeQty <= GlobalResources.globalMetal && metalStoreAmount + metalTradeQty <= metalStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalMetal -= metalTradeQty;
                selectedBuilding.GetComponent<MarketCode>().marketMetalStored += metalTradeQty;
                GlobalResources.globalGold += metalTradeQty * metalSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(MetalSellError());
            }
        }
        else
        {
            int.TryParse(metalInputText.GetComponentInChildren<InputField>().text, out int metalTradeQty);

            if (metalTradeQty > 0 && metalTradeQty <= GlobalResources.globalMetal && metalStoreAmount + metalTradeQty <= metalStoreCap)
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();
                GlobalResources.globalMetal -= metalTradeQty;

                selectedBuilding.GetComponent<ShopCode>().marketMetalStored += metalTradeQty;
                GlobalResources.globalGold += metalTradeQty * metalSellPrice;
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(MetalSellError());
            }
        }
    }


    //BUYING


    public void BuyFood()
    {
        // Buying checks the building's live component field rather than the cached
        // foodStoreAmount, then checks gold. Both kinds of failure flash the food storage label
        // through FoodSellError.
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(foodInputText.GetComponentInChildren<InputField>().text, out int foodTradeQty);

            // The quantity must be positive and no more than the building currently holds. Text
            // that does not parse gives 0 and is rejected here.
            if (foodTradeQty > 0 && foodTradeQty <= selectedBuilding.GetComponent<MarketCode>().marketFoodStored)
            {
                // The cost must not take gold below zero, but spending exactly all of it is
                // allowed. For example, 30 gold buying 20 food at 1.5 costs 30 and leaves 0.
                if (GlobalResources.globalGold - (foodTradeQty * foodBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    // The reverse of a sale: the player gains the food, the building loses it, and
                    // gold drops by quantity times buy price.
                    GlobalResources.globalFood += foodTradeQty;
                    selectedBuilding.GetComponent<MarketCode>().marketFoodStored -= foodTradeQty;
                    GlobalResources.globalGold -= foodTradeQty * foodBuyPrice;
                }
                else
                {
                    // Reached when the building has the stock but the player lacks the gold.
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(FoodSellError());
                }
            }
            else
            {
                // Reached on a zero, negative or unparsable quantity, or when the building holds
                // less than asked.
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(FoodSellError());
            }
        }
        else
        {
            // Shop branch. The checks and updates are the same, but the building's stock is read
            // from and written to ShopCode.
            int.TryParse(foodInputText.GetComponentInChildren<InputField>().text, out int foodTradeQty);

            if (foodTradeQty > 0 && foodTradeQty <= selectedBuilding.GetComponent<ShopCode>().marketFoodStored)
            {
                if (GlobalResources.globalGold - (foodTradeQty * foodBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalFood += foodTradeQty;
                    selectedBuilding.GetComponent<ShopCode>().marketFoodStored -= foodTradeQty;
                    GlobalResources.globalGold -= foodTradeQty * foodBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(FoodSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(FoodSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as BuyFood for wood. It checks the building's live wood, then the
    /// player's gold, and failures flash the wood storage label through WoodSellError.
    /// </summary>
    public void BuyWood()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(woodInputText.GetComponentInChildren<InputField>().text, out int woodTradeQty);

            if (woodTradeQty > 0 && woodTradeQty <= selectedBuilding.GetComponent<MarketCode>().marketWoodStored)
            {
                // For example, 12 wood at a buy price of 2.5 costs 30. With 25 gold this gives -5,
                // so the purchase is refused and nothing changes.
                if (GlobalResources.globalGold - (woodTradeQty * woodBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalWood += woodTradeQty;
                    selectedBuilding.GetComponent<MarketCode>().marketWoodStored -= woodTradeQty;
                    GlobalResources.globalGold -= woodTradeQty * woodBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(WoodSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(WoodSellError());
            }
        }
        else
        {
            int.TryParse(woodInputText.GetComponentInChildren<InputField>().text, out int woodTradeQty);

            if (woodTradeQty > 0 && woodTradeQty <= selectedBuilding.GetComponent<ShopCode>().marketWoodStored)
            {
                if (GlobalResources.globalGold - (woodTradeQty * woodBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalWood += woodTradeQty;
                    selectedBuilding.GetComponent<ShopCode>().marketWoodStored -= woodTradeQty;
                    GlobalResources.globalGold -= woodTradeQty * woodBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(WoodSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(WoodSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as BuyFood for stone, with failures flashing the stone storage label.
    /// </summary>
    public void BuyStone()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(stoneInputText.GetComponentInChildren<InputField>().text, out int stoneTradeQty);

            if (stoneTradeQty > 0 && stoneTradeQty <= selectedBuilding.GetComponent<MarketCode>().marketStoneStored)
            {
                if (GlobalResources.globalGold - (stoneTradeQty * stoneBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    // Nothing checks a cap on the player's side, so globalStone grows by the full
                    // quantity bought.
                    GlobalResources.globalStone += stoneTradeQty;
                    selectedBuilding.GetComponent<MarketCode>().marketStoneStored -= stoneTradeQty;
                    GlobalResources.globalGold -= stoneTradeQty * stoneBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(StoneSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(StoneSellError());
            }
        }
        else
        {
            int.TryParse(stoneInputText.GetComponentInChildren<InputField>().text, out int stoneTradeQty);

            if (stoneTradeQty > 0 && stoneTradeQty <= selectedBuilding.GetComponent<ShopCode>().marketStoneStored)
            {
                if (GlobalResources.globalGold - (stoneTradeQty * stoneBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalStone += stoneTradeQty;
                    selectedBuilding.GetComponent<ShopCode>().marketStoneStored -= stoneTradeQty;
                    GlobalResources.globalGold -= stoneTradeQty * stoneBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(StoneSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(StoneSellError());
            }
        }
    }

    /// <summary>
    /// Follows the same steps as BuyFood for metal, with failures flashing the metal storage label.
    /// </summary>
    public void BuyMetal()
    {
        if (selectedBuilding.gameObject.transform.name == "market1")
        {
            int.TryParse(metalInputText.GetComponentInChildren<InputField>().text, out int metalTradeQty);

            if (metalTradeQty > 0 && metalTradeQty <= selectedBuilding.GetComponent<MarketCode>().marketMetalStored)
            {
                if (GlobalResources.globalGold - (metalTradeQty * metalBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalMetal += metalTradeQty;
                    // The building's stock stays at zero or above, because the check above limits
                    // the quantity to what is stored.
                    selectedBuilding.GetComponent<MarketCode>().marketMetalStored -= metalTradeQty;
                    GlobalResources.globalGold -= metalTradeQty * metalBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(MetalSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(MetalSellError());
            }
        }
        else
        {
            int.TryParse(metalInputText.GetComponentInChildren<InputField>().text, out int metalTradeQty);

            if (metalTradeQty > 0 && metalTradeQty <= selectedBuilding.GetComponent<ShopCode>().marketMetalStored)
            {
                if (GlobalResources.globalGold - (metalTradeQty * metalBuyPrice) >= 0)
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().saleSoundEffect();

                    GlobalResources.globalMetal += metalTradeQty;
                    selectedBuilding.GetComponent<ShopCode>().marketMetalStored -= metalTradeQty;
                    GlobalResources.globalGold -= metalTradeQty * metalBuyPrice;
                }
                else
                {
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                    StartCoroutine(MetalSellError());
                }
            }
            else
            {
                inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
                StartCoroutine(MetalSellError());
            }
        }


    }

    //COROUTINES

    private IEnumerator FoodSellCoroutine()
    {
        // Repeats until GlobalResources.isGameOver turns true or the exit handler stops it. The
        // tooltip is refreshed every 0.2 seconds, so it follows the typing while the pointer stays
        // on the button.
        while (GlobalResources.isGameOver == false)
        {
            // Only a field that is exactly empty shows the prompt. Any other text goes to the
            // conversion below.
            if (foodInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to sell";
            }
            else
            {
                // Unlike SellFood, which reads such text as 0, text that is not a number throws
                // inside the coroutine and ends the tooltip loop.
                int foodTradeQty = System.Convert.ToInt32(foodInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                // Gold is rounded with Mathf.RoundToInt, which picks the even integer at a half,
                // so 7 food at 1.5 shows 10 gold while the sale credits 10.5. The price shows one
                // decimal. A negative typed amount is shown here even though SellFood rejects it.
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- SELL --\n" + Mathf.RoundToInt(foodTradeQty).ToString() + " Food >> " + Mathf.RoundToInt(foodTradeQty * foodSellPrice).ToString() + " Gold\n@ " + foodSellPrice.ToString("F1") + " Gold / 1 Food";
            }

            // The wait sets the refresh rate. Each yield also hands control back to Unity, so the
            // loop does not block a frame.
            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Same tooltip loop as FoodSellCoroutine, using the wood field and the wood sell price.
    /// </summary>
    private IEnumerator WoodSellCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (woodInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to sell";
            }
            else
            {
                int woodTradeQty = System.Convert.ToInt32(woodInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- SELL --\n" + Mathf.RoundToInt(woodTradeQty).ToString() + " Wood >> " + Mathf.RoundToInt(woodTradeQty * woodSellPrice).ToString() + " Gold\n@ " + woodSellPrice.ToString("F1") + " Gold / 1 Wood";
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Same tooltip loop as FoodSellCoroutine, using the stone field and the stone sell price.
    /// </summary>
    private IEnumerator StoneSellCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (stoneInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to sell";
            }
            else
            {
                int stoneTradeQty = System.Convert.ToInt32(stoneInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- SELL --\n" + Mathf.RoundToInt(stoneTradeQty).ToString() + " Stone >> " + Mathf.RoundToInt(stoneTradeQty * stoneSellPrice).ToString() + " Gold\n@ " + stoneSellPrice.ToString("F1") + " Gold / 1 Stone";
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Same tooltip loop as FoodSellCoroutine, using the metal field and the metal sell price.
    /// </summary>
    private IEnumerator MetalSellCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (metalInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to sell";
            }
            else
            {
                int metalTradeQty = System.Convert.ToInt32(metalInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- SELL --\n" + Mathf.RoundToInt(metalTradeQty).ToString() + " Metal >> " + Mathf.RoundToInt(metalTradeQty * metalSellPrice).ToString() + " Gold\n@ " + metalSellPrice.ToString("F1") + " Gold / 1 Metal";
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Turns the label red for 0.25 seconds, then back to white, and ends. The while test only
    /// keeps the flash from starting once the game is over, and yield break stops it from looping.
    /// </summary>
    private IEnumerator FoodSellError()
    {
        while (GlobalResources.isGameOver == false)
        {
            foodStorage.color = Color.red;
            // Overlapping flashes each restore white after their own 0.25 seconds, so the first
            // one to finish turns the label white.
            yield return new WaitForSeconds(.25f);
            foodStorage.color = Color.white;
            yield break;
        }
    }

    /// <summary>
    /// Same single flash as FoodSellError, on the wood storage label.
    /// </summary>
    private IEnumerator WoodSellError()
    {
        while (GlobalResources.isGameOver == false)
        {
            woodStorage.color = Color.red;
            yield return new WaitForSeconds(.25f);
            woodStorage.color = Color.white;
            yield break;
        }
    }

    /// <summary>
    /// Same single flash as FoodSellError, on the stone storage label.
    /// </summary>
    private IEnumerator StoneSellError()
    {
        while (GlobalResources.isGameOver == false)
        {
            stoneStorage.color = Color.red;
            yield return new WaitForSeconds(.25f);
            stoneStorage.color = Color.white;
            yield break;
        }
    }

    /// <summary>
    /// Same single flash as FoodSellError, on the metal storage label.
    /// </summary>
    private IEnumerator MetalSellError()
    {
        while (GlobalResources.isGameOver == false)
        {
            metalStorage.color = Color.red;
            yield return new WaitForSeconds(.25f);
            metalStorage.color = Color.white;
            yield break;
        }
    }

    /// <summary>
    /// Same refresh loop as the sell tooltips, but priced with the buy price. For example, 4 food
    /// at 3.5 shows 14 gold.
    /// </summary>
    private IEnumerator FoodBuyCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (foodInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to buy";
            }
            else
            {
                // As in the sell tooltips, text that is not a whole number ends this loop. It
                // starts again only on the next hover.
                int foodTradeQty = System.Convert.ToInt32(foodInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- BUY --\n" + Mathf.RoundToInt(foodTradeQty).ToString() + " Food >> " + Mathf.RoundToInt(foodTradeQty * foodBuyPrice).ToString() + " Gold\n@ " + foodBuyPrice.ToString("F1") + " Gold / 1 Food";
            }

            yield return new WaitForSeconds(.2f);

        }
    }

    /// <summary>
    /// Buy tooltip loop for wood, using the wood field and the wood buy price.
    /// </summary>
    private IEnumerator WoodBuyCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (woodInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to buy";
            }
            else
            {
                int woodTradeQty = System.Convert.ToInt32(woodInputText.GetComponentInChildren<InputField>().text);
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                // The shown total is rounded, for example 3 wood at 2.5 shows 8 gold, since 7.5
                // rounds to even. BuyWood charges the unrounded 7.5.
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- BUY --\n" + Mathf.RoundToInt(woodTradeQty).ToString() + " Wood >> " + Mathf.RoundToInt(woodTradeQty * woodBuyPrice).ToString() + " Gold\n@ " + woodBuyPrice.ToString("F1") + " Gold / 1 Wood";
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Buy tooltip loop for stone, using the stone field and the stone buy price.
    /// </summary>
    private IEnumerator StoneBuyCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (stoneInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to buy";
            }
            else
            {
                int stoneTradeQty = System.Convert.ToInt32(stoneInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- BUY --\n" + Mathf.RoundToInt(stoneTradeQty).ToString() + " Stone >> " + Mathf.RoundToInt(stoneTradeQty * stoneBuyPrice).ToString() + " Gold\n@ " + stoneBuyPrice.ToString("F1") + " Gold / 1 Stone";
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Buy tooltip loop for metal, using the metal field and the metal buy price.
    /// </summary>
    private IEnumerator MetalBuyCoroutine()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (metalInputText.GetComponentInChildren<InputField>().text == string.Empty)
            {
                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                mouseTextInfo.GetComponentInChildren<Text>().text = "Please enter a quantity to buy";
            }
            else
            {
                int metalTradeQty = System.Convert.ToInt32(metalInputText.GetComponentInChildren<InputField>().text);

                mouseTextInfo.GetComponent<CanvasGroup>().alpha = 1;
                // The line reads as quantity, then total gold, then the unit price to one decimal.
                // For example, 10 metal at 2 shows "10 Metal >> 20 Gold" and "@ 2.0 Gold / 1
                // Metal".
                mouseTextInfo.GetComponentInChildren<Text>().text = "-- BUY --\n" + Mathf.RoundToInt(metalTradeQty).ToString() + " Metal >> " + Mathf.RoundToInt(metalTradeQty * metalBuyPrice).ToString() + " Gold\n@ " + metalBuyPrice.ToString("F1") + " Gold / 1 Metal";
            }

            yield return new WaitForSeconds(.2f);
        }
    }
}
