/*
 * Drives one settler in the village. On Awake it registers with the entity manager, rolls a god,
 * faith, clothes and name, and then starts a set of polling coroutines that run for the settler's
 * life. Those loops share the settler's fields. StateController hands workPlace to the matching
 * job component every half second, CheckIfWorkplaceStillExists turns the settler back into a
 * Villager when that building goes away, and CheckForDeath undoes the settler's global counts once
 * hp reaches zero. AddWPPerSec keeps the willpower and follower totals in GlobalResources in step
 * with whichGod. Save and Load write and read the same seven values in the same order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.AI;

/// <summary>
/// The same GameObject needs a SettlerCore, SettlerNames, Animation and MeshFilter, a Renderer with
/// at least three materials, and the job components looked up by name. Scene objects named Core
/// Controller, EntityManager, globalInfoMainText and globalInfoSubText must exist before Awake
/// runs.
/// </summary>
public class SettlerClassScript : MonoBehaviour {
    //Core Stuff
    public GameObject mainEntityManager;
    public GameObject coreController;
    public Animator settlerAnimator;
    /// <summary>
    /// Set by Load. While it is true, CheckIfLoadedIntoGame keeps waiting and does not add appetite
    /// to the global food consumption.
    /// </summary>
    public bool loadingIntoGame;
    //Material Stuff and Clothes stuff
    public Material playerGodMaterial;
    public Material skinMat;
    public Material priestClothesMat;
    public Material shopApronMat;
    public Material farmerHatMat;
    //Mesh Stuff
    public Mesh settlerMesh;
    public Mesh priestMesh;
    public Mesh shopOwnerMesh;
    public Mesh farmerMesh;
    //God and Faith Stuff
    public string whichGod;
    public string playerGod; //If the playerGod exists, the settlers will follow one of them. Thus, this has to be given a value
    public string enemyGod;
    public string noGod;
    /// <summary>
    /// True while this settler's faith is not counted in the player's willpower; AddWPPerSec flips
    /// it each time it adds or removes the settler's share.
    /// </summary>
    public bool toChangeWPPerSecond;
    //Text Box stuff
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingSettlerInfo;
    public bool isSelected;
    //AI and Movement Stuff
    public Rigidbody myRigidbody;
    public float faith;
    public float appetite; //This is how much obligatory food a Settler eats per day.
    public string currentJob;
    public GameObject workPlace;
    public GameObject myHome;
    public Text hpInfo;
    public GameObject waterSprayAnimation;
    /// <summary>
    /// Every life loop tests hp. Most stop at zero, CheckForStarvation at -10000, and CheckForDeath
    /// and AddWPPerSec at -100000, so hp must already be positive when Awake starts them or they
    /// end at once.
    /// </summary>
    public float hp;
    public float spd;
    public float targetXPos;
    public float targetZPos;
    public int gender; //0 = man; 1 = woman
    public Renderer myRend;
    public Material[] startClothes; //This is where I save all the current materials. Needed to change between materials.
    public Material shirtColor1;
    public Material shirtColor2;
    public Material shirtColor3;
    public Material pantColor1;
    public Material pantColor2;
    public Material pantColor3;
    public Material playerFollowerMat;
    public Material enemyFollowerMat;
    public Material neutralFollowerMat;
    public bool isHighlighted;
    public Camera camera;
    public string settlerName;
    public bool toWander;
    public bool toTalk;
    public NavMeshAgent navMeshSelf;

    void Awake () {
        settlerAnimator = GetComponent<Animator>();
        coreController = GameObject.Find("Core Controller");
        mainEntityManager = GameObject.Find("EntityManager");
        SettlerCore settlerRef = GetComponent<SettlerCore>();
		mainEntityManager.GetComponent<EntityManagementScript>().AllSettlers.Add(settlerRef);
        // Strips the suffix that Instantiate appends, so the object's name matches its prefab
        // name.
        gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", "");
        waterSprayAnimation = Resources.Load<GameObject>("GameEffects/hoseEffect1");
        // Load and CheckIfLoadedIntoGame enable navMeshSelf, so settlers that pass through them
        // need this agent.
        if(GetComponent<NavMeshAgent>() != null) { navMeshSelf = GetComponent<NavMeshAgent>(); }
        camera = Camera.main;
        isHighlighted = false;
        isSelected = false;

        myRend = GetComponent<Renderer>();
        startClothes = myRend.materials; //This is where the current materials will be saved. That way, I can combine materials.
        currentJob = "Villager";
        // Float bounds give a value between 0.05 and 0.1. CheckIfLoadedIntoGame adds it to the
        // global food consumption and CheckForDeath subtracts it.
        appetite = Random.Range(0.05f, 0.1f);
        //Info text boxes

        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
        displayingSettlerInfo = false;

        // Order matters. PickClothesCol edits startClothes, which must already hold the renderer's
        // materials, and each coroutine below runs up to its first yield right away, reading the
        // god, faith and name set by these calls.
        AssignHome();
        StartGodAndFaith();
        PickClothesCol();
        PickName();
        StartCoroutine(CheckIfLoadedIntoGame());
        StartCoroutine(StateController());
        StartCoroutine(AddWPPerSec());
        StartCoroutine(CheckForStarvation());
        StartCoroutine(CheckForDeath());
        StartCoroutine(HighlightFollowers());
        StartCoroutine(CheckIfSelected());
        StartCoroutine(CheckIfWorkplaceStillExists());
        toWander = true;
        toTalk = false;
    }

    /// <summary>
    /// Unity calls this only for a click on this object's collider. CheckIfSelected then shows the
    /// selection and later clears it.
    /// </summary>
    void OnMouseDown() {
        isSelected = true;
        GlobalResources.canInteractUI = false;
    }

    /// <summary>
    /// Load reads these seven values back in the same order and with the same types, so any change
    /// here must be mirrored there.
    /// </summary>
    public void Save(ES2Writer writer)
    {
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(settlerName);
        writer.Write(currentJob);
        writer.Write(faith);
        writer.Write(whichGod);
        writer.Write(appetite);
    }

    public void Load (ES2Reader reader)
    {
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        settlerName = reader.Read<string>();
        currentJob = reader.Read<string>();
        faith = reader.Read<float>();
        whichGod = reader.Read<string>();
        appetite = reader.Read<float>();
        // Marks the settler as restored so CheckIfLoadedIntoGame leaves the food consumption
        // unchanged; the agent is enabled here instead.
        loadingIntoGame = true;
        navMeshSelf.enabled = true;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so houseIndex is always valid; three
    /// houses give 0, 1 or 2. With no houses myHome is left as it was, and
    /// CheckIfWorkplaceStillExists retries while it is null.
    /// </summary>
    public void AssignHome() {
        int houseCount = mainEntityManager.GetComponent<EntityManagementScript>().AllHouses.Count;
        if (houseCount > 0) {
            int houseIndex = Random.Range(0, houseCount);
            myHome = mainEntityManager.GetComponent<EntityManagementScript>().AllHouses[houseIndex].gameObject;
        }
    }

    void StartGodAndFaith() {
        faith = Random.Range(0.1f, 0.9f);
        toChangeWPPerSecond = true;
        playerGod = GlobalResources.PlayerGodName;
        enemyGod = GlobalResources.GodName2;
        noGod = GlobalResources.GodName3;
        // This is the int overload, so the value is 0, 1, 2 or 3 even though it is stored as a
        // float. 0 and 1 pick the player's god (half of settlers), 2 picks the second god and 3
        // picks no god, a quarter each.
        float thisSettlerGodNumber = Random.Range(0, 4);
        if (thisSettlerGodNumber <= 1) {
            whichGod = playerGod;
        }
        if (thisSettlerGodNumber > 1 && thisSettlerGodNumber <= 2) {
            whichGod = enemyGod;

        }
        if (thisSettlerGodNumber > 2) {
            whichGod = noGod;
        }
    }

    public void PickClothesCol() {

        // The int roll gives 0 to 3. A 0 matches no case and keeps the material already in slot 0,
        // so each of the three shirt colors has a one in four chance.
        switch (Random.Range(0, 4)) {
            case 1:
                startClothes[0] = shirtColor1;
                break;
            case 2:
                startClothes[0] = shirtColor2;
                break;
            case 3:
                startClothes[0] = shirtColor3;
                break;
        }

        // Same roll for slot 2, the pants slot, with the same one in four chance of keeping the
        // current material.
        switch (Random.Range(0, 4)){
            case 1:
                startClothes[2] = pantColor1;
                break;
            case 2:
                startClothes[2] = pantColor2;
                break;
            case 3:
                startClothes[2] = pantColor3;
                break;
        }
        // Editing startClothes alone changes nothing on screen; the renderer only shows the array
        // once it is assigned back here.
        GetComponent<Renderer>().materials = startClothes;
    }

    void PickName() {
        SettlerNames names = GetComponent<SettlerNames>();
        // The int overload gives 0 or 1, so every settler gets a name from one of the two cases.
        gender = Random.Range(0, 2);
        switch (gender) {
            case 0:
                settlerName = names.ReturnMaleName();
                break;
            case 1:
                settlerName = names.ReturnFemaleName();
                break;
        }
    }

    /// <summary>
    /// Puts skin back in slot 1 and then rolls new colors for slots 0 and 2. PickClothesCol also
    /// assigns the materials to the renderer.
    /// </summary>
    public void ChangeMeshVillager() {
        GetComponent<MeshFilter>().mesh = settlerMesh;
        startClothes[1] = skinMat;
        PickClothesCol();
    }

    /// <summary>
    /// Rotates the materials: the old slot 0 color moves to slot 1, the apron takes slot 0 and skin
    /// takes slot 2.
    /// </summary>
    public void ChangeMeshForester() {
        GetComponent<MeshFilter>().mesh = shopOwnerMesh;
        startClothes[1] = startClothes[0]; //This saves the setlers current shirt color so that the forester gets the same color.
        startClothes[0] = shopApronMat;
        startClothes[2] = skinMat;
        GetComponent<Renderer>().materials = startClothes;
    }

    /// <summary>
    /// Slots 0 and 1 end up with the materials they already had; only slot 2 changes, to the hat.
    /// </summary>
    public void ChangeMeshFarmer() {
        GetComponent<MeshFilter>().mesh = farmerMesh;
        startClothes[1] = startClothes[1]; //Apparently this saves the shirt color so farmers have the old color
        startClothes[0] = startClothes[0]; //Also saves old pant color
        startClothes[2] = farmerHatMat; //Creates the hay hat necessary for farmers
        GetComponent<Renderer>().materials = startClothes; //This applies all the colors...
    }

    /// <summary>
    /// Slot 1 keeps whatever it held, while slots 0 and 2 get the apron and skin.
    /// </summary>
    public void ChangeMeshPriest() {
        GetComponent<MeshFilter>().mesh = priestMesh;
        startClothes[0] = shopApronMat;
        startClothes[2] = skinMat;
        GetComponent<Renderer>().materials = startClothes;
    }

    /// <summary>
    /// Removes the same SettlerCore that Awake added, so the entity manager's list drops this
    /// settler before the object is destroyed.
    /// </summary>
    public void DeleteSettler() {
        SettlerCore settlerRef = GetComponent<SettlerCore>();
        mainEntityManager.GetComponent<EntityManagementScript>().AllSettlers.Remove(settlerRef);
        Destroy(this.gameObject);
    }

    //-----MyEnumerators-----//
    IEnumerator CheckIfLoadedIntoGame() {
        // Polls every 0.1 seconds and runs its body once. A settler not flagged by Load enables
        // its agent, adds its appetite and ends. While loadingIntoGame stays true, the loop keeps
        // polling until hp falls to zero without adding appetite.
        while (hp > 0) {
            yield return new WaitForSeconds(0.1f);
            if (!loadingIntoGame) {
                navMeshSelf.enabled = true;
                GlobalResources.foodConsumptionRate += appetite;
                yield break;
            }
        }
    }

    IEnumerator StateController() {
        // Every 0.5 seconds this re-applies the current job, so a job change made elsewhere takes
        // effect within half a second. Each job enables its component, found by type name on this
        // object, and passes it workPlace. Job strings not listed here leave the settler
        // untouched.
        while (hp > 0) {
                switch (currentJob) {
                    case "Villager":
                        RandomizeStates();
                        break;
                    case "Priest":
                        PriestScript priestRef = GetComponent("PriestScript") as PriestScript;
                        priestRef.enabled = true;
                        priestRef.workplace = workPlace;
                        if (workPlace != null) {
                            // The priest is sent only once: moveToWorkplace is set while it is
                            // neither moving nor arrived. After arrival it idles with
                            // RandomizeStates like a villager.
                            if (!priestRef.arrivedAtWork && !priestRef.moveToWorkplace) {
                                priestRef.moveToWorkplace = true;
                            } else if (priestRef.arrivedAtWork) {
                                RandomizeStates();
                            }
                        }
                        break;
                    //Shopkeeper and Merchant Code is exactly the same to simplify things!
                    case "Shopkeeper":
                        ShopkeeperScript shopRef = GetComponent("ShopkeeperScript") as ShopkeeperScript;
                        shopRef.workplace = workPlace;
                        shopRef.enabled = true;
                        if (workPlace != null) {
                            // Unlike the priest, the move flag is set again on every pass while a
                            // workplace exists, and the talk or wander roll also happens on every
                            // pass.
                            shopRef.moveToWorkplace = true;
                        }
                        RandomizeStates();
                        break;
                    case "Merchant":
                        //I know just writing true isn't great code, but whatever.
                        ShopkeeperScript marketRef = GetComponent("ShopkeeperScript") as ShopkeeperScript;
                        // Merchants drive the same ShopkeeperScript component as shopkeepers.
                        marketRef.workplace = workPlace;
                        marketRef.enabled = true;
                        if (workPlace != null) {
                            marketRef.moveToWorkplace = true;
                        }
                        RandomizeStates();
                        break;
                    // Well workers neither call RandomizeStates nor clear toTalk here, so they
                    // keep whatever talk and wander flags they had.
                    case "Well Worker":
                        WellWorkerScript wellRef = GetComponent("WellWorkerScript") as WellWorkerScript;
                        wellRef.workplace = workPlace;
                        wellRef.enabled = true;
                        if (workPlace != null) {
                            wellRef.moveToWorkplace = true;
                        }
                        break;
                    case "Forester":
                        ForesterScript foresterRef = GetComponent("ForesterScript") as ForesterScript;
                        foresterRef.workplace = workPlace;
                        foresterRef.enabled = true;
                        if (workPlace != null) {
                            foresterRef.moveToWorkplace = true;
                        }
                        // From this job on, toTalk is cleared and RandomizeStates is never called,
                        // so these workers never enter the talking state from this loop.
                        toTalk = false;
                        break;
                    case "Miner":
                        MinerScript minerRef = GetComponent("MinerScript") as MinerScript;
                        minerRef.workplace = workPlace;
                        minerRef.enabled = true;
                        if (workPlace != null) {
                            minerRef.moveToWorkplace = true;
                        }
                        toTalk = false;
                        break;
                    case "Stonemason":
                        StoneMasonScript stoneRef = GetComponent("StoneMasonScript") as StoneMasonScript;
                        stoneRef.workplace = workPlace;
                        stoneRef.enabled = true;
                        if (workPlace != null) {
                            stoneRef.moveToWorkplace = true;
                        }
                        toTalk = false;
                        break;
                    case "Farmer":
                        FarmerScript farmerRef = GetComponent("FarmerScript") as FarmerScript;
                        farmerRef.workplace = workPlace;
                        farmerRef.enabled = true;
                        if (workPlace != null) {
                            farmerRef.moveToWorkplace = true;
                        }
                        toTalk = false;
                        break;
                }
            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator CheckIfWorkplaceStillExists () {
        // Remembers that a workplace was once assigned. A destroyed building compares equal to
        // null in Unity, just like one that was never set, and only the first case should send the
        // settler back to Villager.
        bool iHadAWorkplace = false;
        while (hp > 0) {
            // A destroyed or missing home is replaced with a random existing house, checked every
            // 0.35 seconds.
            if(myHome == null) {
                AssignHome();
            }

            if(workPlace != null) {
                iHadAWorkplace = true;
            }

            // Take a farmer whose farm is destroyed. On the next pass workPlace reads null while
            // iHadAWorkplace is true, so the job becomes Villager and the villager mesh and colors
            // return.
            if (workPlace == null && iHadAWorkplace) {
                workPlace = null;
                currentJob = "Villager";
                ChangeMeshVillager();
                iHadAWorkplace = false;
            }
            yield return new WaitForSeconds(0.35f);
        }
    }

    //Check if selected
    IEnumerator CheckIfSelected () {
        // Two flags split selecting from showing. The deselect test runs before hasBeenSelected is
        // set, so the click that selected the settler is not also read as the click that deselects
        // it.
        bool hasBeenSelected = false;
        while (hp > 0) {

            if (hasBeenSelected) {
                // A right-button release or a left-button press anywhere deselects. The left press
                // that selects another settler also lands here for this one.
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0)) {
                    isSelected = false;
                    hasBeenSelected = false;
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    GlobalResources.canInteractUI = true;
                }
            }

            if (isSelected && !hasBeenSelected) {
                hasBeenSelected = true;
            }

            if (isSelected && hasBeenSelected) {
                string godForUI = string.Empty;
                // Followers of the player's god show the god name chosen for this game, taken from
                // the persistent data, rather than the name held in whichGod.
                if (whichGod == playerGod) {
                    godForUI = coreController.GetComponent<CoreControllerScript>().persDataScript.godName;
                } else {
                    godForUI = whichGod;
                }
                mainInfoTitleTextBox.text = settlerName;
                mainInfoSubTextBox.text = "HP: " + Mathf.Round(hp) + " | " + currentJob + " | Believer of " + godForUI;
                // Kept off while selected: a settler deselected by the click that selected this one
                // turns it back on in the same frame.
                GlobalResources.canInteractUI = false;
            }
            // Every frame, so a one-frame click is never missed.
            yield return null;
        }
    }

    IEnumerator CheckForStarvation () {
        while (hp > -10000) { //The "-10000" health is so that the dying animation can be played while not interfering with running or tooltips.
            if(GlobalResources.globalAreStarving) {
                // Each second of starvation removes between 0.5 and 1.5 hp, so a settler with 10
                // hp dies after roughly ten seconds. The check stops further losses once hp is at
                // or below zero.
                float deathRandomizer = Random.Range(0.5f, 1.5f);
                if (hp > 0) {
                    hp -= deathRandomizer;
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator CheckForDeath() {
        while (hp > -100000) {
            // Runs its body once. On the first poll with hp at or below zero, it undoes what the
            // settler added to the globals and then ends.
            if (hp <= 0) {
                if (isSelected) {
                    GlobalResources.canInteractUI = true;
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                }
                // Mirrors AddWPPerSec, which added faith and one follower for a settler of the
                // player's god.
                if(whichGod == playerGod) {
                    GlobalResources.willPowerGainPerSecond -= faith;
                    GlobalResources.followers -= 1;
                }

                // Every job except Villager counts at its workPlace, while that still exists and
                // carries the matching building component.
                if (workPlace != null)
                switch (currentJob) { //Decreases the number of people working there...
                    case "Priest":
                        workPlace.GetComponent<SmallTempleCode>().JobsFull -= 1;
                        break;
                    case "Shopkeeper":
                        workPlace.GetComponent<ShopCode>().JobsFull -= 1;
                        break;
                    case "Merchant":
                        workPlace.GetComponent<MarketCode>().JobsFull -= 1;
                        break;
                    case "Well Worker":
                        workPlace.GetComponent<wellCode>().JobsFull -= 1;
                        break;
                    case "Forester":
                        workPlace.GetComponent<LumberyardCode>().JobsFull -= 1;
                        // Producing buildings also lose 0.1 of workRate for each dead worker.
                        workPlace.GetComponent<LumberyardCode>().workRate -= 0.1f;
                        break;
                    case "Miner":
                        workPlace.GetComponent<MetalMineCode>().JobsFull -= 1;
                        workPlace.GetComponent<MetalMineCode>().workRate -= 0.1f;
                        break;
                    case "Stonemason":
                        workPlace.GetComponent<StoneQuarryCode>().JobsFull -= 1;
                        workPlace.GetComponent<StoneQuarryCode>().workRate -= 0.1f;
                        break;
                    case "Farmer":
                        workPlace.GetComponent<FarmCode>().JobsFull -= 1;
                        workPlace.GetComponent<FarmCode>().workRate -= 0.1f;
                        break;
                    case "Villager":
                        break;
                }
                // Removes this settler's appetite from the global food consumption.
                GlobalResources.foodConsumptionRate -= appetite;
                GetComponent<Animation>().Play("settlerDeath"); //Plays the death animation and kills the settler after
                yield break;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Adds or removes this settler's share whenever whichGod moves to or from the player's god,
    /// and toChangeWPPerSecond ensures each change is counted once. With faith 0.5, converting adds
    /// 0.5 willpower per second and one follower, and converting away takes both back on the next
    /// 0.3 second poll. The loop keeps polling after death while hp stays above -100000.
    /// </summary>
    IEnumerator AddWPPerSec () {
        while (hp > -100000) {
            yield return new WaitForSeconds(0.3f);
            if(whichGod == GlobalResources.PlayerGodName) {
                if (toChangeWPPerSecond) {
                    GlobalResources.willPowerGainPerSecond += faith;
                    GlobalResources.followers += 1;
                    toChangeWPPerSecond = false;
                }
            }

            if( whichGod != GlobalResources.PlayerGodName) {
                if (!toChangeWPPerSecond) {
                    GlobalResources.willPowerGainPerSecond -= faith;
                    GlobalResources.followers -= 1;
                    toChangeWPPerSecond = true;
                }
            }
        }
    }

    IEnumerator HighlightFollowers() {
        while (hp > 0) {
            // While highlighting is on, the renderer is set to the settler's faction material
            // again on each 0.1 second pass.
            if (GlobalResources.toHighlightFollowers) {
                if (whichGod == playerGod) {
                    for(int i = 0; i < startClothes.Length; i++) {
                        myRend.material = playerFollowerMat;
                    }
                    GetComponent<Renderer>().materials = myRend.materials;
                    isHighlighted = true;
                }
                if (whichGod == enemyGod) {
                    for (int i = 0; i < startClothes.Length; i++) {
                        myRend.material = enemyFollowerMat;
                    }
                    GetComponent<Renderer>().materials = myRend.materials;
                    isHighlighted = true;
                }
                if (whichGod == noGod) {
                    for (int i = 0; i < startClothes.Length; i++) {
                        myRend.material = neutralFollowerMat;
                    }
                    GetComponent<Renderer>().materials = myRend.materials;
                    isHighlighted = true;
                }
            }

            // When highlighting is switched off, only the first material slot is set back, to
            // startClothes[0].
            if (!GlobalResources.toHighlightFollowers && isHighlighted) {
                myRend.material = startClothes[0];
                isHighlighted = false;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }






    //Some little helper functions go here

    void RandomizeStates () {
        // An int roll of 0 to 9. 0, 1 and 2 make the settler talk, three in ten; the other seven
        // values make it wander.
        int randomInt = Random.Range(0, 10);
        if (randomInt <= 2) {
            toTalk = true;
            toWander = false;
        } else {
            toTalk = false;
            toWander = true;
        }
    }
}
