/*
 * Runs a shop or market building. On wake it registers its ShopCode component in the
 * EntityManager's AllShops list, strips "(Clone)" from its name, loads the shop prefabs and stocks
 * four market goods at random. It then starts MarketFlux, which nudges those stocks up and down
 * until the game ends. A click either selects the building or starts DemolishBuilding, which
 * refunds part of the cost, sinks the building, then unregisters and destroys it. The object's
 * name is shared state: stock sizes, the mesh ChangeObjectModel picks and the save record all
 * depend on it, so the rename in Awake must happen before anything reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopClassScript : MonoBehaviour {
    
    public GameObject mainEntityManager;
    public GameObject demolishPuff;
    /// <summary>
    /// Only read as the loop bound in DemolishBuilding, where it is never lowered, so that loop
    /// ends through Destroy rather than through its condition.
    /// </summary>
    public float hp;
    /// <summary>
    /// Set by the first DemolishBuilding run so that any later call returns at once and the refund
    /// is paid only once.
    /// </summary>
    bool isBeingDemolished;
    public bool isSelected = false;
    public string buildingName = "";

    public Material[] newBuildMats;

    //Trading Fields
    public GameObject tradeButton;
    public GameObject tradeWindow;
    /// <summary>
    /// Shared by all four goods and kept between MarketFlux rounds; when the cap is neither 50 nor
    /// 150 no new amount is drawn, and the last one, or 0 before any draw, is applied.
    /// </summary>
    public int tradeAmount = 0;
    public int marketFoodStored;
	public int marketWoodStored;
	public int marketStoneStored;
	public int marketMetalStored;
	/// <summary>
	/// MarketFlux only picks trade sizes for a cap of 50 (1 to 15) or 150 (4 to 30), and after each
	/// change it clamps the stock to 0..cap.
	/// </summary>
	public int marketStorageCap;

    //Information panel stuff
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingBuildingInfo = false;

    public GameObject[] settlerList;

    //-- Selection Icon attributes: Used to be in seperate script, moved here to make performance better
    public GameObject selectionIcon;
    public bool createdSelectionIcon = false;
    public bool selectionIconVisible = false;

    public GameObject workRadiusAnimation;

    public int JobsTotal = 0;
    public int JobsOpen = 0;
    public int JobsFull = 0;
    public Text jobCreationInfoText;

    public float workRate = 0;

    public float woodCost = 0;
    public float stoneCost = 0;

    public GameObject[] globalSettlers;
    public List<GameObject> workers = new List<GameObject>();

    // Variables for intializing multiple roof types
    public Renderer myRend;
    public bool didRandomize = false;
    public Material[] mats;
    /// <summary>
    /// Index of the material slot that RandomizeMaterials replaces with a roof colour.
    /// </summary>
    public int roofArrayAccessVar = 0;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;

    /// <summary>
    /// Prefabs loaded by Init; ChangeObjectModel copies mesh, collider, obstacle and materials from
    /// shop1 or shop2.
    /// </summary>
    public GameObject shop1;
    public GameObject shop2;
    public GameObject market1;
    

    // Use this for initialization
    private void Awake () {

        // The manager is found by name, so an object named EntityManager carrying an
        // EntityManagementScript must exist when a shop wakes.
        mainEntityManager = GameObject.Find("EntityManager");

        mainEntityManager.GetComponent<EntityManagementScript>().AllShops.Add(GetComponent<ShopCode>());

        //Renaming the game object so that it does not return (Clone) and is more readable
        gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", "");

        //Initialize all prefabs that could be used
        Init();

        

        // Must follow the rename above, because the market check compares against the plain name
        // without "(Clone)".
        TradeValuesInit();

    }

    void Init() {

        //Shop Prefabs
        shop1 = Resources.Load<GameObject>("Buildings/Commercial/shop1");
        shop2 = Resources.Load<GameObject>("Buildings/Commercial/shop2");
        market1 = Resources.Load<GameObject>("Buildings/Commercial/market1");
    }

    void TradeValuesInit () {

        // Looked up by name once per shop; GameObject.Find returns null when no active object has
        // that name.
        tradeButton = GameObject.Find("tradeButton");
        tradeWindow = GameObject.Find("marketTradeBox");

        //Different stocking amount for markets
        if(gameObject.transform.name == "market1")
        {
            // Random.Range with ints excludes the upper bound, so a market starts with 15 to 59 of
            // each good and any other shop with 5 to 20; Load overwrites these with saved values.
            marketFoodStored = Random.Range(15, 60);
            marketWoodStored = Random.Range(15, 60);
            marketStoneStored = Random.Range(15, 60);
            marketMetalStored = Random.Range(15, 60);

        } else {
            marketFoodStored = Random.Range(5, 21);
            marketWoodStored = Random.Range(5, 21);
            marketStoneStored = Random.Range(5, 21);
            marketMetalStored = Random.Range(5, 21);

        }
        

        // The coroutine belongs to this component, so it stops when the building is destroyed.
        StartCoroutine(MarketFlux());
    }

    void OnMouseDown () {

        // Demolish mode takes priority: while canDemolish is set, a click never selects the
        // building.
        if (GlobalResources.canDemolish) {
            
            // Each click in demolish mode starts the coroutine; only the first one sinks and
            // refunds.
            StartCoroutine(DemolishBuilding());

        
        } else {
            if (GlobalResources.canInteractWithWorld) {

                //Moved here from the mouse script to save computational time
                isSelected = true;
                // Selecting only raises isSelected and blocks UI interaction globally; code that
                // reads isSelected does the rest.
                GlobalResources.canInteractUI = false;
            }
        }

    }

    public void RandomizeMaterials() {

        // The guard picks a roof once; didRandomize is saved and loaded, so a restored building
        // keeps the flag.
        if(didRandomize == false) {
            Debug.Log("randomized roofs");
            myRend = GetComponent<Renderer>();
            // Renderer.materials returns a copy of the array, so the changed slot only takes
            // effect when the array is assigned back below.
            mats = GetComponent<Renderer>().materials;

            // The int overload returns 0 to 3; 0 and 1 both give roofColor1, 2 gives roofColor2
            // and 3 gives roofColor3, so the first colour comes up about half the time.
            float randomTypeValue = Random.Range(0, 4); //4 different types but start at 0, so 3 is max

            if(randomTypeValue <= 1) {
                mats[roofArrayAccessVar] = roofColor1;
            }
            if(randomTypeValue > 1 && randomTypeValue <= 2) {
                mats[roofArrayAccessVar] = roofColor2;
            }
            if(randomTypeValue > 2) {
                mats[roofArrayAccessVar] = roofColor3;
            }

            GetComponent<Renderer>().materials = mats;
            
            didRandomize = true;
        }

    }

    public void ChangeObjectModel () {

        // Picks the prefab by the object's current name, which Load may just have set; any name
        // other than shop1 or shop2 leaves the model unchanged.
        switch (gameObject.transform.name) {

            case "shop1":
            
            GetComponent<MeshFilter>().sharedMesh = shop1.GetComponent<MeshFilter>().sharedMesh;
            GetComponent<BoxCollider>().center = shop1.GetComponent<BoxCollider>().center;
            GetComponent<BoxCollider>().size = shop1.GetComponent<BoxCollider>().size;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().center = shop1.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().size = shop1.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
            // Assigning to materials gives this renderer its own instances of the prefab's shared
            // materials.
            GetComponent<Renderer>().materials = shop1.GetComponent<Renderer>().sharedMaterials;
            
            break;

            case "shop2":
            
            GetComponent<MeshFilter>().sharedMesh = shop2.GetComponent<MeshFilter>().sharedMesh;
            GetComponent<BoxCollider>().center = shop2.GetComponent<BoxCollider>().center;
            GetComponent<BoxCollider>().size = shop2.GetComponent<BoxCollider>().size;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().center = shop2.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().size = shop2.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
            GetComponent<Renderer>().materials = shop2.GetComponent<Renderer>().sharedMaterials;

            break;


        }
        

    }

     //Abstraction for destroying
    public IEnumerator DemolishBuilding () {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;

        // 400 ticks of 0.03 units each sink the building 12 units; each tick waits at least 0.01
        // seconds and at least one frame, so the sink lasts four seconds or more.
        int timer = 400;
        bool toCreatePuff = true;

        // hp is not changed inside this loop, so the loop keeps running until Destroy stops the
        // coroutine together with the object.
        while(hp > -100000) {

            if(timer > 0) {

                
                if(toCreatePuff) {
                    //Removes the selection icon and all its shaders
                    Destroy(selectionIcon.gameObject);

                    JobsOpen = 0;

                    Instantiate(demolishPuff, transform.position, transform.rotation);

                    toCreatePuff = false;

                    //Play Demolish Sound effect
                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();

                    //Fill up resources
                    GlobalResources.globalWood = GlobalResources.globalWood + (woodCost / 3);
                    GlobalResources.globalStone = GlobalResources.globalStone + (stoneCost / 3);

                }

                transform.position = new Vector3(transform.position.x,transform.position.y - 0.03f,transform.position.z);
                timer = timer - 1;

            } else {
                // Unregisters from the manager's list before destroying, so the list does not keep
                // a reference to a destroyed shop.
                mainEntityManager.GetComponent<EntityManagementScript>().AllShops.Remove(GetComponent<ShopCode>());
                Destroy(gameObject);

            }

            yield return new WaitForSeconds(.01f);

        }
        
    }

    IEnumerator MarketFlux () {

        while(GlobalResources.isGameOver == false) {

            // The int overload gives a pause of 4 to 13 whole seconds between rounds.
            float resetTimer = Random.Range(4, 14);

            yield return new WaitForSeconds(resetTimer);

            //Food Modification (Probably optional but could be good for diversion )
            int tradeFoodInt = Random.Range(0, 2);

            // Range(0, 2) yields 0 or 1, so each good changes in a given round with a one-in-two
            // chance; wood, stone and metal below follow the same steps, each with its own draw.
            if (tradeFoodInt >= 1) {

                if(marketStorageCap == 50) {

                    // Redraws up to 1000 times for an amount that fits in both directions, so
                    // whichever direction is chosen later stays within 0..cap. For example, a cap
                    // of 50 with 45 food allows only 1 to 5. If no amount fits, the last draw is
                    // kept and the clamps below correct the result.
                    for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(1, 16);

                        if((tradeAmount + marketFoodStored <= marketStorageCap) && (marketFoodStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                if(marketStorageCap == 150) {

                     for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(4, 31);

                        if((tradeAmount + marketFoodStored <= marketStorageCap) && (marketFoodStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                //Checks if market is going to be overly full, this way we can extrapolate greater negative than positive inflow.
                if (marketFoodStored > (marketStorageCap * 0.8)) {

                    // Above 80% of the cap (more than 40 of 50, or 120 of 150), only a draw of 4
                    // out of 0..4 adds, so stock falls four times in five; at or below that level
                    // the chance is even.
                    tradeFoodInt = Random.Range(0, 5);

                    //Positive Inflow
                    if (tradeFoodInt >= 4) {

                        marketFoodStored = marketFoodStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketFoodStored = marketFoodStored - tradeAmount;
                    }


                } else {

                    tradeFoodInt = Random.Range(0, 2);

                    //Positive Inflow
                    if (tradeFoodInt >= 1) {

                        marketFoodStored = marketFoodStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketFoodStored = marketFoodStored - tradeAmount;
                    }

                }
                
                // These clamps keep the stock in 0..cap even when the redraw loop gave up or when
                // no amount was drawn for this cap.
                if (marketFoodStored > marketStorageCap) {

                    marketFoodStored = marketStorageCap;

                }

                if (marketFoodStored < 0) {

                    marketFoodStored = 0;

                }



            
            }
            

            //Wood Modification (Probably optional but could be good for diversion )
            int tradeWoodInt = Random.Range(0, 2);

            // Same rules as food, with a fresh one-in-two draw and the shared tradeAmount redrawn
            // against the wood stock.
            if (tradeWoodInt >= 1) {

                if(marketStorageCap == 50) {

                    for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(1, 16);

                        if((tradeAmount + marketWoodStored <= marketStorageCap) && (marketWoodStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                if(marketStorageCap == 150) {

                     for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(4, 31);

                        if((tradeAmount + marketWoodStored <= marketStorageCap) && (marketWoodStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

    
               
                //Checks if market is going to be overly full, this way we can extrapolate greater negative than positive inflow.
                if (marketWoodStored > (marketStorageCap * 0.8)) {

                    tradeWoodInt = Random.Range(0, 5);

                    //Positive Inflow
                    if (tradeWoodInt >= 4) {

                        marketWoodStored = marketWoodStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketWoodStored = marketWoodStored - tradeAmount;
                    }


                } else {

                    tradeWoodInt = Random.Range(0, 2);

                    //Positive Inflow
                    if (tradeWoodInt >= 1) {

                        marketWoodStored = marketWoodStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketWoodStored = marketWoodStored - tradeAmount;
                    }

                }

                if (marketWoodStored > marketStorageCap) {

                    marketWoodStored = marketStorageCap;

                }

                if (marketWoodStored < 0) {

                    marketWoodStored = 0;

                }

            
            }
            

            //Stone Modification (Probably optional but could be good for diversion )
            int tradeStoneInt = Random.Range(0, 2);

            // Same rules as food and wood, now tested against the stone stock.
            if (tradeStoneInt >= 1) {

                if(marketStorageCap == 50) {

                    for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(1, 16);

                        if((tradeAmount + marketStoneStored <= marketStorageCap) && (marketStoneStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                if(marketStorageCap == 150) {

                     for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(4, 31);

                        if((tradeAmount + marketStoneStored <= marketStorageCap) && (marketStoneStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                //Checks if market is going to be overly full, this way we can extrapolate greater negative than positive inflow.
                if (marketStoneStored > (marketStorageCap * 0.8)) {

                    tradeStoneInt = Random.Range(0, 5);

                    //Positive Inflow
                    if (tradeStoneInt >= 4) {

                        marketStoneStored = marketStoneStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketStoneStored = marketStoneStored - tradeAmount;
                    }


                } else {

                    tradeStoneInt = Random.Range(0, 2);

                    //Positive Inflow
                    if (tradeStoneInt >= 1) {

                        marketStoneStored = marketStoneStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketStoneStored = marketStoneStored - tradeAmount;
                    }

                }
                
                if (marketStoneStored > marketStorageCap) {

                    marketStoneStored = marketStorageCap;

                }

                if (marketStoneStored < 0) {

                    marketStoneStored = 0;

                }

            
            }
            
            
            

            //Metal Modification (Probably optional but could be good for diversion )
            int tradeMetalInt = Random.Range(0, 2);

            // Same rules again for metal, the last good updated in each round before the next
            // pause.
            if (tradeMetalInt >= 1) {

                if(marketStorageCap == 50) {

                    for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(1, 16);

                        if((tradeAmount + marketMetalStored <= marketStorageCap) && (marketMetalStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                if(marketStorageCap == 150) {

                     for(int i = 0; i < 1000; i++) {

                        tradeAmount = Random.Range(4, 31);

                        if((tradeAmount + marketMetalStored <= marketStorageCap) && (marketMetalStored - tradeAmount >= 0)) {

                            break;
                        }


                    }

                }

                //Checks if market is going to be overly full, this way we can extrapolate greater negative than positive inflow.
                if (marketMetalStored > (marketStorageCap * 0.8)) {

                    tradeMetalInt = Random.Range(0, 5);

                    //Positive Inflow
                    if (tradeMetalInt >= 4) {

                        marketMetalStored = marketMetalStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketMetalStored = marketMetalStored - tradeAmount;
                    }


                } else {

                    tradeMetalInt = Random.Range(0, 2);

                    //Positive Inflow
                    if (tradeMetalInt >= 1) {

                        marketMetalStored = marketMetalStored + tradeAmount;

                    } else {

                        //Negative Inflow
                        marketMetalStored = marketMetalStored - tradeAmount;
                    }

                }
                
                if (marketMetalStored > marketStorageCap) {

                    marketMetalStored = marketStorageCap;

                }

                if (marketMetalStored < 0) {

                    marketMetalStored = 0;

                }

            
            }
            

        }

    }

    //serialization
    public void Save(ES2Writer writer) {
        // The name goes first so Load restores it before anything depends on it; every field here
        // must be written in the same order Load reads it.
        writer.Write(gameObject.transform.name);

        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        // Saved so that a loaded shop does not run RandomizeMaterials a second time.
        writer.Write(didRandomize);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        // Written even though Load discards it, so the record layout stays the same for every
        // shop.
        writer.Write(workRate);

        writer.Write(marketFoodStored);
        writer.Write(marketWoodStored);
        writer.Write(marketStoneStored);
        writer.Write(marketMetalStored);
    }

    //deserialization
    public void Load(ES2Reader reader) {
        // ChangeObjectModel and the save record both depend on this restored name.
        gameObject.transform.name = reader.Read<string>();

        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        didRandomize = reader.Read<bool>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again

        // Restored stocks replace the ones drawn in TradeValuesInit; MarketFlux, already running
        // since Awake, carries on from them.
        marketFoodStored = reader.Read<int>();
        marketWoodStored = reader.Read<int>();
        marketStoneStored = reader.Read<int>();
        marketMetalStored = reader.Read<int>();
    }

}
