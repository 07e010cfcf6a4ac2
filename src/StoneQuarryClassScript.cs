using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Stone quarry behaviour: registers its StoneQuarryCode with the entity manager, handles click to
/// select or demolish, swaps its model by name and saves its state.
/// </summary>
public class StoneQuarryClassScript : MonoBehaviour {
    
    public GameObject mainEntityManager;

    public GameObject demolishPuff;

    public float hp;
    bool isBeingDemolished;
    public bool isSelected = false;
    public string buildingName = "";

    //Information panel stuff
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingBuildingInfo = false;

    public GameObject[] settlerList;

    //-- Selection Icon attributes: Used to be in seperate script, moved here to make performance better
    public GameObject selectionIcon;
    public bool createdSelectionIcon = false;
    public bool selectionIconVisible = false;

    //Jobs Management
    public int JobsTotal = 0;
    
    public int JobsOpen = 0;

    public int JobsFull = 0;

    public Text jobCreationInfoText;

    public float workRate = 0;

    //quarry specifics
    public float workRadiusScaleCorrector;

    public float woodCost = 0;
    public float stoneCost = 0;

    public List<GameObject> inRangeStoneObjects = new List<GameObject>();

    public Collider[] StoneInRange;

    public Collider[] StoneColliders;

    public float stoneQuarryRadius;

    public GameObject workRadiusAnimation;

    public GameObject[] globalSettlers;
    public List<GameObject> workers = new List<GameObject>();

    // Variables for intializing multiple roof types
    public Renderer myRend;

    public Material[] mats;

    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;

    //Building Models
    public GameObject stoneQuarry1;


    // Use this for initialization
    private void Awake () {

        mainEntityManager = GameObject.Find("EntityManager");

        // Needs an "EntityManager" object and a StoneQuarryCode on this same object; demolition
        // removes the same reference again.
        mainEntityManager.GetComponent<EntityManagementScript>().AllStoneQuarries.Add(GetComponent<StoneQuarryCode>());

        //Renaming the game object so that it does not return (Clone) and is more readable
        gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", "");

        //Initialize all prefabs that could be used
        Init();
    }

    void Init() {

        //Loads all possible buildings.  
        stoneQuarry1 = Resources.Load<GameObject>("Buildings/Raw Materials/Stone Quarry/StoneQuarry");
    }

    /// <summary>
    /// Demolish mode takes priority over selection; only the first click in demolish mode starts
    /// the sinking.
    /// </summary>
    void OnMouseDown () {

        if (GlobalResources.canDemolish) {

            StartCoroutine(DemolishBuilding());
        
        } else {
            if (GlobalResources.canInteractWithWorld) {

                //Moved here from the mouse script to save computational time
                isSelected = true;
                GlobalResources.canInteractUI = false;
            }

        }
        
    }

    /// <summary>
    /// Only the name "StoneQuarry" matches. Unlike the other buildings, the box collider is not
    /// copied, so it keeps its current shape.
    /// </summary>
    public void ChangeObjectModel () {

        switch (gameObject.transform.name) {

            case "StoneQuarry":
            GetComponent<MeshFilter>().sharedMesh = stoneQuarry1.GetComponent<MeshFilter>().sharedMesh;

            GetComponent<UnityEngine.AI.NavMeshObstacle>().center = stoneQuarry1.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().size = stoneQuarry1.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
            GetComponent<Renderer>().materials = stoneQuarry1.GetComponent<Renderer>().sharedMaterials;

            break;
        }      

    }

    //Abstraction for destroying
    public IEnumerator DemolishBuilding () {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;


        Debug.Log("Started quarry demo building");

        int timer = 400;
        bool toCreatePuff = true;

        // This threshold differs from the other buildings but only guards the loop; Destroy is
        // what ends it.
        while(hp > -10000) {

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
                // Unregister before Destroy so the manager's list holds no destroyed component.
                mainEntityManager.GetComponent<EntityManagementScript>().AllStoneQuarries.Remove(GetComponent<StoneQuarryCode>());
                Destroy(gameObject);

            }

            yield return new WaitForSeconds(.01f);

        }
        
    }

    //serialization
    public void Save(ES2Writer writer) {
        writer.Write(gameObject.transform.name);

        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);

        writer.Write(stoneQuarryRadius);
    }

    //deserialization
    public void Load(ES2Reader reader) {
        // Restoring the name first lets ChangeObjectModel find the "StoneQuarry" case.
        gameObject.transform.name = reader.Read<string>();

        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again

        stoneQuarryRadius = reader.Read<float>();

    }

}
