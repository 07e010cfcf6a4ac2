/*
 * Runs one market building. On wake it registers its MarketCode component with the scene's
 * EntityManager, trims the clone suffix from its name, loads the commercial building prefabs and
 * seeds its four resource stocks. It then starts MarketFlux, which moves those stocks up and down
 * at random intervals until the game ends. Mouse clicks either start demolition or mark the
 * building selected, depending on the GlobalResources flags. DemolishBuilding refunds a third of
 * the build cost, sinks the model, then unregisters and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketClassScript : MonoBehaviour
{

    //Combat
    public GameObject mainEntityManager;
    public GameObject demolishPuff;
    /// <summary>
    /// Only read as the loop condition in DemolishBuilding; nothing in this class lowers it.
    /// </summary>
    public float hp;
    bool isBeingDemolished;

    //Interaction Bools
    public bool isSelected;

    //building names
    public string buildingName;

    public GameObject tradeButton; //trade button to spawn the trade window
    public GameObject tradeWindow; //trade window to allow resource trade with player

    /// <summary>
    /// Scratch value shared by all four resource blocks in MarketFlux. A block draws a new amount
    /// only when marketStorageCap is 50 or 150; otherwise it reuses whatever the previous draw left
    /// here.
    /// </summary>
    public int tradeAmount;

    /// <summary>
    /// Kept between 0 and marketStorageCap by the clamps at the end of each MarketFlux adjustment.
    /// </summary>
    public int marketFoodStored;
    public int marketWoodStored;
    public int marketStoneStored;
    public int marketMetalStored;

    /// <summary>
    /// MarketFlux picks a new trade amount only when this is exactly 50 (amounts 1–15) or 150
    /// (amounts 4–30).
    /// </summary>
    public int marketStorageCap;

    //mainInfoBox
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingBuildingInfo;

    public GameObject[] settlerList;

    //UI
    public GameObject selectionIcon;
    public bool createdSelectionIcon;
    public bool selectionIconVisible;

    //shop work radius
    public GameObject workRadiusAnimation;

    //shop jobs
    public int JobsTotal;//total amount of jobs this shop provides
    public int JobsOpen;//amount of unfilled jobs open
    public int JobsFull;//amount of jobs that are being filled
    public Text jobCreationInfoText;
    public float workRate;
    public float woodCost;
    public float stoneCost;

    //Worker Bombardment Fix
    public GameObject[] globalSettlers;//array of all settlers
    public List<GameObject> workers = new List<GameObject>();

    //Roof Material Change
    public Renderer myRend;
    /// <summary>
    /// Guards RandomizeMaterials so the roof is recoloured once. It is saved and loaded, so a
    /// loaded building with it set keeps its current materials.
    /// </summary>
    public bool didRandomize;
    public Material[] mats;
    /// <summary>
    /// Index of the roof slot in the renderer's material array; it must be within that array's
    /// length.
    /// </summary>
    public int roofArrayAccessVar;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;
    //Models
    public GameObject shop1;
    public GameObject shop2;
    public GameObject market1;

    void Awake()
    {
        // An object named EntityManager must exist when this awakes, since the result is used
        // below without a null check.
        mainEntityManager = GameObject.Find("EntityManager");

        // Registers the sibling MarketCode component, not this script. DemolishBuilding removes
        // the same component from AllMarkets before destroying the object.
        mainEntityManager.GetComponent<EntityManagementScript>().AllMarkets.Add(GetComponent<MarketCode>());

        // Instantiated copies are named like "market1(Clone)". Stripping the suffix leaves
        // "market1", which TradeValuesInit and ChangeObjectModel compare against, so this must run
        // before them.
        transform.name = transform.name.Replace("(Clone)", "");

        Init();

        // Called last so the trimmed name is already in place when the stock range is picked.
        TradeValuesInit();
    }

    /// <summary>
    /// Loads the building prefabs from a Resources folder; ChangeObjectModel copies mesh, collider
    /// and material data from them.
    /// </summary>
    void Init()
    {
        shop1 = Resources.Load("Buildings/Commercial/shop1") as GameObject;
        shop2 = Resources.Load("Buildings/Commercial/shop2") as GameObject;
        market1 = Resources.Load("Buildings/Commercial/market1") as GameObject;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound. So a building named market1 starts
    /// each stock at 15–59, and any other name at 5–20.
    /// </summary>
    void TradeValuesInit()
    {
        // Both lookups go by scene object name and store null when no such object exists.
        tradeButton = GameObject.Find("tradeButton");
        tradeWindow = GameObject.Find("marketTradeBox");

        if (transform.name == "market1")
        {
            marketFoodStored = Random.Range(15, 60);
            marketWoodStored = Random.Range(15, 60);
            marketStoneStored = Random.Range(15, 60);
            marketMetalStored = Random.Range(15, 60);
        }
        else
        {
            marketFoodStored = Random.Range(5, 21);
            marketWoodStored = Random.Range(5, 21);
            marketStoneStored = Random.Range(5, 21);
            marketMetalStored = Random.Range(5, 21);
        }

        // Started once per building. The coroutine ends when GlobalResources.isGameOver becomes
        // true or when the object is destroyed.
        StartCoroutine(MarketFlux());
    }

    /// <summary>
    /// Demolition mode takes precedence: when canDemolish is set, a click starts DemolishBuilding
    /// and never selects the building.
    /// </summary>
    void OnMouseDown()
    {
        if (GlobalResources.canDemolish)
        {
            StartCoroutine(DemolishBuilding());
        }
        else if (GlobalResources.canInteractWithWorld)
        {
            isSelected = true;
            // Selecting the building turns off UI interaction through the shared GlobalResources
            // flag.
            GlobalResources.canInteractUI = false;
        }
    }

    /// <summary>
    /// Recolours one roof slot once. The int overload of Random.Range(0, 4) gives 0–3, so 0 or 1
    /// picks roofColor1 (half the time), 2 picks roofColor2 and 3 picks roofColor3.
    /// </summary>
    public void RandomizeMaterials()
    {
        if (!didRandomize)
        {
            Debug.Log("randomized roofs");
            myRend = GetComponent<Renderer>();
            // Renderer.materials returns a copy of the array, so the edited array has to be
            // assigned back below for the change to show.
            mats = GetComponent<Renderer>().materials;
            float val = Random.Range(0, 4);
            if (val <= 1.0f)
            {
                mats[roofArrayAccessVar] = roofColor1;
            }
            if (val > 1.0f && val <= 2.0f)
            {
                mats[roofArrayAccessVar] = roofColor2;
            }
            if (val > 2.0f)
            {
                mats[roofArrayAccessVar] = roofColor3;
            }
            GetComponent<Renderer>().materials = mats;
            didRandomize = true;
        }
    }

    /// <summary>
    /// Only a building named market1 gets its mesh, collider mesh, nav obstacle box and materials
    /// copied from the loaded prefab; other names keep their model. The name must be trimmed or
    /// loaded before this is called.
    /// </summary>
    public void ChangeObjectModel()
    {
        switch (transform.name)
        {

            case "market1":
                GetComponent<MeshFilter>().sharedMesh = market1.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<MeshCollider>().sharedMesh = market1.GetComponent<MeshCollider>().sharedMesh;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().center = market1.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().size = market1.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
                GetComponent<Renderer>().materials = market1.GetComponent<Renderer>().sharedMaterials;
                break;
        }

    }

    /// <summary>
    /// Sinks the building over 400 steps, each waiting at least 0.01 seconds and so at least one
    /// frame: 400 × 0.03 = 12 units down in total. The first step alone runs the one-off actions:
    /// it removes the selection icon, closes open jobs, spawns the dust effect, plays the sound and
    /// refunds a third of the build cost (woodCost 30 returns 10 wood).
    /// </summary>
    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        int timer;
        bool toCreatePuff;
        timer = 400;
        toCreatePuff = true;
        // hp is not changed in this method, so the loop runs until Destroy takes effect and Unity
        // stops the coroutine along with the object.
        while(hp > -100000)
        {
            if(timer > 0)
            {
                if (toCreatePuff)
                {
                    // selectionIcon must be assigned before demolition, as it is dereferenced here
                    // without a check.
                    Destroy(selectionIcon.gameObject);
                    JobsOpen = 0;

                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
                    // Looked up by name on each demolition, so an object named
                    // inGameSoundController must exist.
                    GameObject gameSoundController = GameObject.Find("inGameSoundController");
                    gameSoundController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();
                    GlobalResources.globalWood += woodCost / 3;
                    GlobalResources.globalStone += stoneCost / 3;
                }
                transform.position = new Vector3(transform.position.x, transform.position.y - 0.03f, transform.position.z);
                timer--;
            }
            else
            {
                // Unregisters the same MarketCode component that Awake added, so the manager's
                // list drops this market before it is destroyed.
                mainEntityManager.GetComponent<EntityManagementScript>().AllMarkets.Remove(gameObject.GetComponent<MarketCode>());
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Each cycle waits, then gives each of the four stocks in turn an even chance of being
    /// adjusted. An adjusted stock first draws an amount that would fit both an addition and a
    /// subtraction, then moves up or down by it and is clamped to 0..marketStorageCap.
    /// </summary>
    IEnumerator MarketFlux()
    {
        // isGameOver is checked only before each wait, so a cycle that is already waiting still
        // runs its adjustments once more.
        while (!GlobalResources.isGameOver)
        {
            // Both arguments are ints, so the int overload is used and the wait is 4 to 13 whole
            // seconds.
            float resetTimer = Random.Range(4, 14);
            yield return new WaitForSeconds(resetTimer);

            // Random.Range(0, 2) returns 0 or 1, so food changes in about half of the cycles.
            // Wood, stone and metal use the same test independently.
            int tradeFoodInt = Random.Range(0, 2);
            if (tradeFoodInt >= 1)
            {
                if (marketStorageCap == 50)
                {
                    // Redraws until the amount fits both ways; for example, with cap 50 and 45
                    // food stored, only 1–5 pass. After 1000 failed draws the last amount is kept,
                    // and the clamps below bound the result.
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(1, 16);
                        if (!(tradeAmount + marketFoodStored > marketStorageCap) && marketFoodStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }
                if (marketStorageCap == 150)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(4, 31);
                        if (!(tradeAmount + marketFoodStored > marketStorageCap) && marketFoodStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }

                // Above 80% of the cap (more than 40 of 50, or 120 of 150), a stock rises only
                // when Random.Range(0, 5) gives 4, one chance in five, and falls otherwise. This
                // pulls nearly full stocks back down.
                if (marketFoodStored > (marketStorageCap * 0.80))
                {
                    tradeFoodInt = Random.Range(0, 5);
                    if (tradeFoodInt >= 4)
                    {
                        marketFoodStored += tradeAmount;
                    }
                    else
                    {
                        marketFoodStored -= tradeAmount;
                    }
                }
                else
                {
                    // At or below 80% of the cap, the direction is a coin flip.
                    tradeFoodInt = Random.Range(0, 2);
                    if (tradeFoodInt >= 1)
                    {
                        marketFoodStored += tradeAmount;
                    }
                    else
                    {
                        marketFoodStored -= tradeAmount;
                    }
                }

                // These clamps keep the stock within 0..marketStorageCap even when the redraw loop
                // found no fitting amount.
                if (marketFoodStored > marketStorageCap) { marketFoodStored = marketStorageCap; }
                if (marketFoodStored < 0) { marketFoodStored = 0; }
            }

            // Wood, stone and metal repeat the food steps, each with its own stock.
            int tradeWoodInt = Random.Range(0, 2);
            if (tradeWoodInt >= 1)
            {
                if (marketStorageCap == 50)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(1, 16);
                        if (!(tradeAmount + marketWoodStored > marketStorageCap) && marketWoodStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }
                if (marketStorageCap == 150)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(4, 31);
                        if (!(tradeAmount + marketWoodStored > marketStorageCap) && marketWoodStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }

                if (marketWoodStored > (marketStorageCap * 0.80))
                {
                    tradeWoodInt = Random.Range(0, 5);
                    if (tradeWoodInt >= 4)
                    {
                        marketWoodStored += tradeAmount;
                    }
                    else
                    {
                        marketWoodStored -= tradeAmount;
                    }
                }
                else
                {
                    tradeWoodInt = Random.Range(0, 2);
                    if (tradeWoodInt >= 1)
                    {
                        marketWoodStored += tradeAmount;
                    }
                    else
                    {
                        marketWoodStored -= tradeAmount;
                    }
                }

                if (marketWoodStored > marketStorageCap) { marketWoodStored = marketStorageCap; }
                if (marketWoodStored < 0) { marketWoodStored = 0; }
            }

            int tradeStoneInt = Random.Range(0, 2);
            if (tradeStoneInt >= 1)
            {
                if (marketStorageCap == 50)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(1, 16);
                        if (!(tradeAmount + marketStoneStored > marketStorageCap) && marketStoneStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }
                if (marketStorageCap == 150)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(4, 31);
                        if (!(tradeAmount + marketStoneStored > marketStorageCap) && marketStoneStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }

                if (marketStoneStored > (marketStorageCap * 0.80))
                {
                    tradeStoneInt = Random.Range(0, 5);
                    if (tradeStoneInt >= 4)
                    {
                        marketStoneStored += tradeAmount;
                    }
                    else
                    {
                        marketStoneStored -= tradeAmount;
                    }
                }
                else
                {
                    tradeStoneInt = Random.Range(0, 2);
                    if (tradeStoneInt >= 1)
                    {
                        marketStoneStored += tradeAmount;
                    }
                    else
                    {
                        marketStoneStored -= tradeAmount;
                    }
                }

                if (marketStoneStored > marketStorageCap) { marketStoneStored = marketStorageCap; }
                if (marketStoneStored < 0) { marketStoneStored = 0; }
            }

            int tradeMetalInt = Random.Range(0, 2);
            if (tradeMetalInt >= 1)
            {
                if (marketStorageCap == 50)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(1, 16);
                        if (!(tradeAmount + marketMetalStored > marketStorageCap) && marketMetalStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }
                if (marketStorageCap == 150)
                {
                    for (int i = 0; i < 1000; i++)//thousand loop is limiter to prevent infinite loop if needed
                    {
                        tradeAmount = Random.Range(4, 31);
                        if (!(tradeAmount + marketMetalStored > marketStorageCap) && marketMetalStored - tradeAmount >= 0)
                        {
                            break;
                        }
                    }
                }

                if (marketMetalStored > (marketStorageCap * 0.80))
                {
                    tradeMetalInt = Random.Range(0, 5);
                    if (tradeMetalInt >= 4)
                    {
                        marketMetalStored += tradeAmount;
                    }
                    else
                    {
                        marketMetalStored -= tradeAmount;
                    }
                }
                else
                {
                    tradeMetalInt = Random.Range(0, 2);
                    if (tradeMetalInt >= 1)
                    {
                        marketMetalStored += tradeAmount;
                    }
                    else
                    {
                        marketMetalStored -= tradeAmount;
                    }
                }

                if (marketMetalStored > marketStorageCap) { marketMetalStored = marketStorageCap; }
                if (marketMetalStored < 0) { marketMetalStored = 0; }
            }
        }
    }

    /// <summary>
    /// Writes name, transform, didRandomize, job data and the four stocks. Load reads them back in
    /// exactly this order, so any change here needs the same change there.
    /// </summary>
    public void Save(ES2Writer writer)
    {
        writer.Write(transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);
        writer.Write(didRandomize);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);

        writer.Write(marketFoodStored);
        writer.Write(marketWoodStored);
        writer.Write(marketStoneStored);
        writer.Write(marketMetalStored);
    }

    public void Load(ES2Reader reader)
    {
        // Restores the trimmed name, which ChangeObjectModel switches on.
        transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();
        didRandomize = reader.Read<bool>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again

        marketFoodStored = reader.Read<int>();
        marketWoodStored = reader.Read<int>();
        marketStoneStored = reader.Read<int>();
        marketMetalStored = reader.Read<int>();
    }
}
