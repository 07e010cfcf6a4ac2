/*
 * Drives one placed house: on wake it registers its HouseCode component with the scene's
 * EntityManager, strips the clone suffix from its name and loads the three home prefabs.
 * ChangeObjectModel picks one of those prefabs by the object's name and copies its mesh,
 * NavMeshObstacle bounds and material onto this object. A click either marks the house selected or
 * starts the demolition. Demolition refunds a third of the wood and stone cost once, sinks the
 * model, then unregisters and destroys it. Save and Load stream the name, transform and settler
 * spawn values in one fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HouseClassScript : MonoBehaviour
{

    public GameObject mainEntityManager;

    //Building specific attributes
    public float hp;
    bool isBeingDemolished;
    public bool isSelected;
    public string buildingName;

    //Building info panel
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingBuildingInfo;

    //Juice
    public GameObject selectionIcon;
    public GameObject demolishPuff;
    public bool createdSelectionIcon;
    public bool selectionIconVisible;

    //Home specific settings
    public GameObject settlerToSpawn;
    public int settlersToSpawn;
    public int settlersSpawned;
    public int spawnDelayTime;
    public float woodCost;
    public float stoneCost;
    /// <summary>
    /// Demolition refunds only wood and stone, so metalCost plays no part in this class.
    /// </summary>
    public float metalCost;

    //Spawning Variables
    public Vector3 spawnPosition;
    public float xOffset;
    public float zOffset;
    public Renderer myRend;
    public Material[] mats;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;
    public GameObject house1;
    public GameObject house2;
    public GameObject house3;

    //Adding Entity management system on awake
    void Awake () {
        mainEntityManager = GameObject.Find("EntityManager");
        // AllHouses holds this object's HouseCode component; DemolishBuilding removes that same
        // component again.
        mainEntityManager.GetComponent<EntityManagementScript>().AllHouses.Add(GetComponent<HouseCode>());
        // Stripping "(Clone)" leaves a name like "home2", which is the key ChangeObjectModel
        // matches and Save stores.
        this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", "");
        Init();
    }
    private void Init()
    {
        // Each load yields null if the path is missing or the asset is not a GameObject, and the
        // matching case in ChangeObjectModel would then fail.
        house1 = Resources.Load("Buildings/Residential/home1") as GameObject;
        house2 = Resources.Load("Buildings/Residential/home2") as GameObject;
        house3 = Resources.Load("Buildings/Residential/home3") as GameObject;
    }
    void OnMouseDown()
    {
        // A click in demolish mode never selects the house, even when world interaction is also
        // allowed.
        if (GlobalResources.canDemolish == true) 
            StartCoroutine(DemolishBuilding());
        else if (GlobalResources.canInteractWithWorld == true) {
            isSelected = true;
            // Selecting a building turns off UI interaction through the shared GlobalResources
            // flag.
            GlobalResources.canInteractUI = false;
        }
    }
    //Changing Building Model on specific States
    public void ChangeObjectModel()
    {
        // The name decides the variant, "home1", "home2" or "home3"; any other name keeps the
        // current model.
        switch (gameObject.transform.name)
        {
            case "home1":
                gameObject.GetComponent<MeshFilter>().sharedMesh = house1.GetComponent<MeshFilter>().sharedMesh;
                // Copying the obstacle's center and size makes the navmesh blocking area match the
                // new shape.
                gameObject.GetComponent<NavMeshObstacle>().center = house1.GetComponent<NavMeshObstacle>().center;
                gameObject.GetComponent<NavMeshObstacle>().size = house1.GetComponent<NavMeshObstacle>().size;
                // Assigning to material gives this object its own instance of the prefab's shared
                // material.
                gameObject.GetComponent<Renderer>().material = house1.GetComponent<Renderer>().sharedMaterial;
                break;
            case "home2":
                gameObject.GetComponent<MeshFilter>().sharedMesh = house2.GetComponent<MeshFilter>().sharedMesh;
                gameObject.GetComponent<NavMeshObstacle>().center = house2.GetComponent<NavMeshObstacle>().center;
                gameObject.GetComponent<NavMeshObstacle>().size = house2.GetComponent<NavMeshObstacle>().size;
                gameObject.GetComponent<Renderer>().material = house2.GetComponent<Renderer>().sharedMaterial;
                break;
            case "home3":
                gameObject.GetComponent<MeshFilter>().sharedMesh = house3.GetComponent<MeshFilter>().sharedMesh;
                gameObject.GetComponent<NavMeshObstacle>().center = house3.GetComponent<NavMeshObstacle>().center;
                gameObject.GetComponent<NavMeshObstacle>().size = house3.GetComponent<NavMeshObstacle>().size;
                gameObject.GetComponent<Renderer>().material = house3.GetComponent<Renderer>().sharedMaterial;
                break;
        }
    }
    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        // At 0.03 per step, 400 steps lower the house by 12 units; with waits of at least 0.01 s
        // each, that takes at least 4 s.
        int timer = 400;
        bool toCreatePuff = true;
        while (hp > -10000)
        {
            if (timer > 0)
            {
                // This flag limits the icon removal, puff, sound and refund to the first pass.
                if (toCreatePuff == true)
                {
                    Destroy(selectionIcon);
                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
                    GameObject mainAudioController = GameObject.Find("inGameSoundController");
                    mainAudioController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();
                    // The refund is a third of the cost; for example, a stoneCost of 60 gives back
                    // 20 stone.
                    GlobalResources.globalWood += woodCost / 3;
                    GlobalResources.globalStone += stoneCost / 3;
                }
                this.transform.position = new Vector3(transform.position.x, transform.position.y - 0.030f, transform.position.z);
                timer -= 1;
            }
            else
            {
                // Removal and Destroy happen after the last sinking step, and destroying the
                // object ends the coroutine with it.
                mainEntityManager.GetComponent<EntityManagementScript>().AllHouses.Remove(GetComponent<HouseCode>());
                Destroy(this.gameObject);
            }
            yield return new WaitForSeconds(.01f);
        }
    }
    //Saving and Loading
    public void Save(ES2Writer writer)
    {
        // The write order here is the read order in Load, so both must change together.
        writer.Write(gameObject.transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        writer.Write(settlersSpawned);
        writer.Write(settlersToSpawn);
        writer.Write(spawnPosition);
    }
    public void Load(ES2Reader reader)
    {
        gameObject.transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        settlersSpawned = reader.Read<int>();
        settlersToSpawn = reader.Read<int>();
        spawnPosition = reader.Read<Vector3>();
    }
}
