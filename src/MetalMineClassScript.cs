/*
 * Runs one metal mine building. On wake it registers its MetalMineCode component with the
 * EntityManager, trims the clone suffix from its name and loads the metalMine1 prefab for
 * ChangeObjectModel. Clicks either start demolition or mark the mine selected, depending on the
 * GlobalResources flags. DemolishBuilding refunds a third of the wood and stone cost, sinks the
 * model, then unregisters and destroys it. Save and Load handle the transform, job data, workRate
 * and metalMineRadius in matching order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MetalMineClassScript : MonoBehaviour {

    //Combat
    public GameObject mainEntityManager;
    public GameObject demolishPuff;
    public float hp;
    bool isBeingDemolished;

    //Interaction Bools
    public bool isSelected;

    public string buildingName;

    //mainInfoBox
    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;
    public bool displayingBuildingInfo;

    public GameObject[] settlerList;

    //UI
    public GameObject selectionIcon;
    public bool createdSelectionIcon;
    public bool selectionIconVisible;

    //mill jobs
    public int JobsTotal;//total amount of jobs this mill provides
    public int JobsOpen;//amount of unfilled jobs open
    public int JobsFull;//amount of jobs that are being filled
    public Text jobCreationInfoText;
    public float workRate;
    public float workRadiusScaleCorrector;
    public float woodCost;
    public float stoneCost;

    //Mine range
    public List<GameObject> inRangeOreObjects = new List<GameObject>();
    public Collider[] OreInRange;
    public Collider[] OreColliders;
    public float metalMineRadius;

    //mill work radius
    public GameObject workRadiusAnimation;

    //Worker Bombardment Fix
    public GameObject[] globalSettlers;//array of all settlers
    public List<GameObject> workers = new List<GameObject>();

    //Roof Material Change
    public Renderer myRend;
    public Material[] mats;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;
    //Models
    public GameObject metalMine1;

    void Awake()
    {
        // An object named EntityManager must exist when this awakes, since the result is used
        // without a null check.
        mainEntityManager = GameObject.Find("EntityManager");

        // Adds the sibling MetalMineCode component; DemolishBuilding removes the same component
        // before destroying the object.
        mainEntityManager.GetComponent<EntityManagementScript>().AllMetalMines.Add(GetComponent<MetalMineCode>());

        // Trims "metalMine1(Clone)" to "metalMine1" so that ChangeObjectModel's switch matches.
        transform.name = transform.name.Replace("(Clone)", "");

        Init();
    }

    void Init()
    {
        metalMine1 = Resources.Load("Buildings/Raw Materials/Metal Mine/metalMine1") as GameObject;
    }

    void OnMouseDown()
    {
        // In demolish mode a click starts demolition and never selects the mine.
        if (GlobalResources.canDemolish)
        {
            StartCoroutine(DemolishBuilding());
        }
        else if (GlobalResources.canInteractWithWorld)
        {
            isSelected = true;
            GlobalResources.canInteractUI = false;
        }
    }

    /// <summary>
    /// Only the name metalMine1 copies mesh, nav obstacle box and materials from the prefab; the
    /// collider is left as it is.
    /// </summary>
    public void ChangeObjectModel()
    {
        switch (transform.name)
        {

            case "metalMine1":
                GetComponent<MeshFilter>().sharedMesh = metalMine1.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().center = metalMine1.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().size = metalMine1.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
                GetComponent<Renderer>().materials = metalMine1.GetComponent<Renderer>().sharedMaterials;
                break;
        }

    }

    /// <summary>
    /// Same sequence as the market: 400 steps of at least 0.01 seconds each sink the mine 12 units,
    /// with the refund, effect and sound on the first step only.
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
        // hp is not changed here, so the loop ends only when Destroy takes effect.
        while (hp > -10000)
        {
            if (timer > 0)
            {
                if (toCreatePuff)
                {
                    // selectionIcon must be assigned before demolition, since it is dereferenced
                    // without a check.
                    Destroy(selectionIcon.gameObject);
                    JobsOpen = 0;

                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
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
                // Removes the component Awake registered, before the object is destroyed.
                mainEntityManager.GetComponent<EntityManagementScript>().AllMetalMines.Remove(gameObject.GetComponent<MetalMineCode>());
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Load must read these seven values back in this same order, with metalMineRadius last.
    /// </summary>
    public void Save(ES2Writer writer)
    {
        writer.Write(transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);
        writer.Write(metalMineRadius);
    }

    public void Load(ES2Reader reader)
    {
        transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again
        // The mine radius is restored from the save rather than kept from the prefab.
        metalMineRadius = reader.Read<float>();
    }
}
