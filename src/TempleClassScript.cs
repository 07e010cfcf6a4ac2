using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Temple behaviour: registers its SmallTempleCode with the entity manager, handles click to select
/// or demolish, swaps its model by name and saves its state.
/// </summary>
public class TempleClassScript : MonoBehaviour {
    
    public GameObject mainEntityManager;

    public GameObject demolishPuff;

    public float hp;
    bool isBeingDemolished;
    public bool isSelected = false;
    public string buildingName = "";

    public float faithModifier;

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

    //Jobs Management
    public int JobsTotal = 0;
    
    public int JobsOpen = 0;

    public int JobsFull = 0;

    public Text jobCreationInfoText;

    public float workRate = 0;

    public float woodCost = 0;
    public float stoneCost = 0;

    public GameObject[] globalSettlers;
    public List<GameObject> workers = new List<GameObject>();

    public Renderer myRend;

    public Material[] mats;

    //Building Models
    public GameObject smallTemple1;
    


    // Use this for initialization
    private void Awake () {

        mainEntityManager = GameObject.Find("EntityManager");

        // Needs an "EntityManager" object and a SmallTempleCode on this same object; demolition
        // removes the same reference again.
        mainEntityManager.GetComponent<EntityManagementScript>().AllSmallTemples.Add(GetComponent<SmallTempleCode>());

        //Renaming the game object so that it does not return (Clone) and is more readable
        gameObject.transform.name = gameObject.transform.name.Replace("(Clone)", "");

        //Initialize all prefabs that could be used
        Init();
    }

    void Init() {

        //Loads all possible buildings.  
        smallTemple1 = Resources.Load<GameObject>("Buildings/Religious/smallTemple1");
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
    /// Only "smallTemple1" matches, so the name must have lost its "(Clone)" suffix or have been
    /// restored by Load first.
    /// </summary>
    public void ChangeObjectModel () {

        switch (gameObject.transform.name) {

            case "smallTemple1":
            GetComponent<MeshFilter>().sharedMesh = smallTemple1.GetComponent<MeshFilter>().sharedMesh;

            GetComponent<BoxCollider>().center = smallTemple1.GetComponent<BoxCollider>().center;
            GetComponent<BoxCollider>().size = smallTemple1.GetComponent<BoxCollider>().size;

            GetComponent<UnityEngine.AI.NavMeshObstacle>().center = smallTemple1.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
            GetComponent<UnityEngine.AI.NavMeshObstacle>().size = smallTemple1.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;

            GetComponent<Renderer>().materials = smallTemple1.GetComponent<Renderer>().sharedMaterials;

            break;
        }      

    }

     //Abstraction for destroying
    public IEnumerator DemolishBuilding () {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;

        int timer = 400;
        bool toCreatePuff = true;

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
                // Unregister before Destroy so the manager's list holds no destroyed component.
                mainEntityManager.GetComponent<EntityManagementScript>().AllSmallTemples.Remove(GetComponent<SmallTempleCode>());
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
    }

    //deserialization
    public void Load(ES2Reader reader) {
        gameObject.transform.name = reader.Read<string>();

        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again
    }

}
