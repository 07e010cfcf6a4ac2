using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalResources : MonoBehaviour {

  // used to get an idea of wether the game has finished or not.
  public static bool isGameOver;

  // wether or not the user can click the map and interact with the world.
  public static bool canInteractWithWorld;

  // player god names
  public static string PlayerGodName;
  /// <summary>
  /// Used as plain strings set in Start; nothing in this file changes them afterwards.
  /// </summary>
  public static string GodName2;
  public static string GodName3;

  // find people in the player's world in 
  // a shared global variable called globalPop.
  public static UnityEngine.GameObject[] globalPop;

  // our followers are a subset of people
  // that have respected your god so much
  // that they strictly refer to you as their leader. <br />
  // <br />
  // you use your followers to cast
  // abilities and powers in the game.
  public static int followers;

  // used to get the material of the god character
  // in gameobject form for usage in the character
  // customization page
  public Material globalPlayerGodMat;

  // the god's secret purple material 
  // is passed to this variable 
  // passing at runtime in another object.
  public static Material playerGodMaterial;

  // used to determine statuses inside this class
  public static bool globalAreStarving;

  // available priest jobs
  public static int priestJobsTotal ;

  // how many priest jobs are open we shouldn't see 
  // this number dip below 0 if all went right :)
  public static int priestJobsOpen;

  // siphon off a personality type of priest to this
  // number when we're out of open priest jobs
  public static int priestJobsFull;

  // works exactly like the priest variables
  public static int shopOwnerJobsTotal;
  public static int shopOwnerJobsOpen;
  public static int shopOwnerJobsFull;

  // works exactly like the priest variables
  public static int foresterJobsOpen;
  public static int foresterJobsFull;

  // the number of resources the user has in their global inventory.
  public static float globalGold;
  public static float globalFood;
  public static float globalStone;
  public static float globalWood;
  public static float globalMetal;
  public static float globalScience;

  // buying and selling prices.
  public static int marketFoodBuyPrice;
  public static int marketFoodSellPrice;
  public static int marketWoodBuyPrice;
  public static int marketWoodSellPrice;
  public static int marketStoneBuyPrice;
  public static int marketStoneSellPrice;
  public static int marketMetalBuyPrice;
  public static int marketMetalSellPrice;

  // food is consumed by citizens
  // based on how many citizens there are to feed.
  public static float foodConsumptionRate;

  // singular or plural suffix for the citizen count shown in the ui
  private string citizensString;

  // global gold text display
  public Text showGold;

  // global food text display
  public Text showFood;

  // global stone text display
  public Text showStone;

  // global wood text display
  public Text showWood;

  // global metal text display
  public Text showMetal;

  // global science text display.
  public Text showScience;

  // global citizen count is shown in this text field.
  public Text showGlobalPop;

  // influence text labels
  public Text showInfluence;
  public Text showInfluenceNumber;

  // text that shows willpower being gained per second
  public Text showWPGrowthPerSec;

  // text that shows followers in the ui.
  public Text showFollowers;

  // value for growing willpower
  public static float globalWillpower;
  public static float willPowerGainPerSecond;

  public static bool canInteractUI;
  public static bool canTradeUI;
  public static bool toHighlightFollowers;
  public static bool canDemolish;

  // Use this for initialization
  void Start() {

    // let the user interact with the world by default.
    canInteractWithWorld = true;

    PlayerGodName = "The Main God";
    GodName2 = "Inim";
    GodName3 = "Neutras";

    // assume the game ain't over, that's the most positive outlook, 
    // I believe everyone would really want to begin from here anyway.
    isGameOver = false;

    // pass in the prefab created for the player god.
    // the prefab's material is the secret icky god purple.
    playerGodMaterial = globalPlayerGodMat;

    // people aren't starving by default,
    // but lets be sure in case things change
    // this boolean is set to true if things 
    // do go very wrong.
    globalAreStarving = false;

    // the beginning gold balance of the player at the start of the game.
    globalGold = 5000;
    // These starting values are static, so they are reset every time this component starts.
    globalFood = 2000;
    globalStone = 3000;
    globalWood = 2000;
    globalMetal = 60;

    // science is another unseen resource
    // that is used as an unlocking mechanism
    // to unlock choice modules of the game.
    globalScience = 10;

    // assume the player has no followers
    // so that they must be made to start
    followers = 0;

    // food consumption is inactive to start with 0 mouths to feed
    foodConsumptionRate = 0;

    // pass in initial buy and sell prices for resources in the market.
    marketFoodBuyPrice = 8;
    // Each buy price here is above its sell price, e.g. food bought at 8 sells back at 4.
    marketFoodSellPrice = 4;
    marketWoodBuyPrice = 5;
    marketWoodSellPrice = 3;
    marketStoneBuyPrice = 10;
    marketStoneSellPrice = 6;
    marketMetalBuyPrice = 15;
    marketMetalSellPrice = 10;

    // initialized UI text for displaying global resources.
    showGold = GameObject.Find("showGold").GetComponent<Text>();
    // As with the influence labels, a missing object of this name makes Start throw here.
    showFood = GameObject.Find("showFood").GetComponent<Text>();
    showStone = GameObject.Find("showStone").GetComponent<Text>();
    showWood = GameObject.Find("showWood").GetComponent<Text>();
    showMetal = GameObject.Find("showMetal").GetComponent<Text>();
    showScience = GameObject.Find("showScience").GetComponent<Text>();

    // Set global population to no one
    globalPop = null;

    // willpower is the resource you use for buying things.<br />
    // <br />
    // start off with 2k for now.
    globalWillpower = 2000;

    // naturally, you don't gain willpower by default.<br />
    // <br />
    // it is otherwise accounted for in other areas of the code. 
    // read those methods to know how.
    willPowerGainPerSecond = 0;

    // forcing followers to be highlighted when 
    // a certain condition is triggered in another file
    toHighlightFollowers = false;

    // these booleans determien wether the user can enter
    // a certain state to which they cannot escape from.
    // for example: deleting a building.<br />
    // <br />
    // demolishing and trading are two toggle value operations
    // that can otherwise be manually reset without the user.
    canInteractUI = true;
    // canDemolish starts false, so Update leaves canInteractUI true until something turns
    // demolition on.
    canTradeUI = true;
    canDemolish = false;

    // setup global ui components for showing influence distribution
    showGlobalPop = GameObject.Find("showGlobalPop").GetComponent<Text>();
    showInfluence = GameObject.Find("showInfluence").GetComponent<Text>();
    showInfluenceNumber = GameObject.Find("showInfluenceNumber").GetComponent<Text>();
    showWPGrowthPerSec = GameObject.Find("showWillpowerGain").GetComponent<Text>();
    showFollowers = GameObject.Find("showFollowers").GetComponent<Text>();

    // continue to update values of resources throughout the game.
    SetGlobalVariables();

    // start the co-routine for growing willpower per second
    StartCoroutine(WPGrowthPerSec());

    // start the co-routine for food consumption 
    // over time with each mouth fed.
    StartCoroutine(FoodConsumption());
  }

  // Update is called once per frame
  void Update() {

    // Runs every frame and does a full tag search, so population and every resource label reflect
    // the current state with no separate refresh call.
    SetGlobalVariables();

    // && binds tighter than ||, so a right click always clears the highlight, while holding the
    // left button clears it only when it is already set.
    if (Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) && toHighlightFollowers == true) {
      toHighlightFollowers = false;
    }

    // when we can demolish 
    // we prevent other object highlighting
    if (canDemolish == true) {
      // Nothing here restores canInteractUI when canDemolish turns false again; that reset has to
      // happen elsewhere.
      canInteractUI = false;
    }
  }

  // refreshes the global population and the resource text fields.
  void SetGlobalVariables() {

    // tag all citizens and set them to their proper tag in the list
    globalPop = GameObject.FindGameObjectsWithTag("Person");

    // make the population use singular or plural versions of things based on population
    if (globalPop.Length > 1) {
      // The three checks cover every length, so citizensString is always set before use.
      citizensString = " SOULS";
    }

    if (globalPop.Length == 1) {
      citizensString = " SOUL";
    }

    if (globalPop.Length < 1) {
      citizensString = "";
    }

    // update the ui text boxes accordingly.
    showGlobalPop.text = globalPop.Length.ToString("#,0" + citizensString);
    // globalWillpower is shown on the influence number label, not a willpower label.
    showInfluenceNumber.text = globalWillpower.ToString("N1");
    showWPGrowthPerSec.text = willPowerGainPerSecond.ToString("N1");
    showFollowers.text = followers.ToString("#,0 FOLLOWERS");

    // upate resource text fields.
    showGold.text = globalGold.ToString("#,#");
    showFood.text = globalFood.ToString("N1");
    showStone.text = globalStone.ToString("N1");
    showWood.text = globalWood.ToString("N1");
    showMetal.text = globalMetal.ToString("N1");
    showScience.text = globalScience.ToString("N1");
  }

  /// <summary>
  /// A co-routine that adds the willpower gain to the
  /// global willpower every second while the game is not over.
  /// </summary>
  /// <returns></returns>
  IEnumerator WPGrowthPerSec() {

    // while the game is not over
    // this co-routine can run.
    while (isGameOver == false) {

      // willPowerGainPerSecond is added once per one second wait, so a rate of 2.5 raises
      // willpower by 2.5 each second.
      globalWillpower += willPowerGainPerSecond;
     
      yield return new WaitForSeconds(1);
    }
  }

  /// <summary>
  /// A co-routine that consumes food every half second. 
  /// If no food is left the user will run our of food. 
  /// This is stored in an unseen global bool called globalAreStarving. 
  /// Another part of the code handles what happens if they're out.
  /// </summary>
  /// <returns>Nothing</returns>
  IEnumerator FoodConsumption() {

    // check if our food amount is not starving.
    // we must have enough food left to feed the citizens.

    // business logic time!
    while (isGameOver == false) {

      // take away the food from citizens
      if (globalFood - foodConsumptionRate > 0) {
        // The test is strictly greater than zero, so consumption that would leave exactly 0 counts
        // as starving and sets food to 0.
        globalFood -= foodConsumptionRate;
        globalAreStarving = false;
      }
      else {
        // set food to 0 so they don't display a negative number.
        globalFood = 0;
        // globalAreStarving clears again on the first tick where food exceeds the rate, so it
        // tracks the current state and does not latch.
        globalAreStarving = true;
      }

      // co-routine wait for half a second before continuing...
      yield return new WaitForSeconds(.5f);
    }
  }
}
