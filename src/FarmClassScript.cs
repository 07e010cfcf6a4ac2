/*
 * Drives one placed farm: on wake it registers its FarmCode component with the scene's
 * EntityManager, strips the clone suffix from its name and loads the farm1 prefab.
 * ChangeObjectModel copies that prefab's mesh, box collider and material onto this object. A click
 * either marks the farm selected or starts the demolition coroutine, depending on the
 * GlobalResources flags. Demolition refunds a third of the wood and stone cost once, sinks the
 * model, then unregisters and destroys it. Save and Load stream the name, transform, job counts,
 * work rate and growth in one fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FarmClassScript : MonoBehaviour {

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

    //Job management settings
    public GameObject[] settlerList;
    public GameObject selectionIcon;
    public GameObject demolishPuff;
    public bool createdSelectionIcon;
    public bool selectionIconVisible;
    public int JobsTotal;
    public int JobsOpen;
    public int JobsFull;
    public Text jobCreationInfoText;

    //Farm specific attributes
    public float workRate;
    public float woodCost;
    public float stoneCost;
    public float percentGrown;
    public float harvestYieldPercent;
    public GameObject childPlantObject;
    public float targetPlantScaleSize;
    public GameObject farm1;

    //Model adjusting
    public GameObject[] globalSettlers;
    public List<GameObject> workers;
    public Renderer myRend;
    public Material[] mats;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;

    //Adding Entity management system on awake
    void Awake () {
        mainEntityManager = GameObject.Find("EntityManager");
        // The manager list holds the FarmCode component, not this script; DemolishBuilding removes
        // that same component, so both places must name the same type.
        mainEntityManager.GetComponent<EntityManagementScript>().AllFarms.Add(GetComponent<FarmCode>());
        // Instantiate appends "(Clone)" to the name; stripping it leaves a key such as "farm1",
        // which ChangeObjectModel switches on and Save writes out.
        this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", "");
        Init();
    }
    private void Init()
    {
        // Resources.Load gives null if nothing is at this path or it is not a GameObject, and
        // ChangeObjectModel would then fail on it.
        farm1 = Resources.Load("Buildings/Raw Materials/Farms/farm1") as GameObject;
    }
    public float CalcHarvestYieldPercent()
    {
        // Float Random.Range includes both ends, so the factor lies from 0.50 to 1.10; for
        // example, 0.8 means four fifths of the full amount, and anything above 1.0 means more
        // than the full amount.
        return Random.Range(0.50f, 1.10f);
    }

    void OnMouseDown()
    {
        // Demolish mode wins over selection: with both flags set, a click only starts demolition.
        if (GlobalResources.canDemolish == true) 
            StartCoroutine(DemolishBuilding());
        else if (GlobalResources.canInteractWithWorld == true) {
            isSelected = true;
            GlobalResources.canInteractUI = false;
        }
    }
    //Changing Building Model on specific States
    public void ChangeObjectModel()
    {
        // A name with no matching case leaves the model unchanged.
        switch (gameObject.transform.name)
        {
            case "farm1":
                gameObject.GetComponent<MeshFilter>().sharedMesh = farm1.GetComponent<MeshFilter>().sharedMesh;
                gameObject.GetComponent<BoxCollider>().center = farm1.GetComponent<BoxCollider>().center;
                gameObject.GetComponent<BoxCollider>().size = farm1.GetComponent<BoxCollider>().size;
                gameObject.GetComponent<Renderer>().material = farm1.GetComponent<Renderer>().sharedMaterial;
                break;
        }
    }
    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        // 400 steps of 0.03 lower the model by 12 units in total; each step waits at least 0.01 s,
        // so sinking lasts at least 4 s.
        int timer = 400;
        bool toCreatePuff = true;
        while (hp > -100000)
        {
            if (timer > 0)
            {
                // The one-off work runs only on the first pass: icon removal, closing open jobs,
                // the puff, the sound and the refund.
                if (toCreatePuff == true)
                {
                    Destroy(selectionIcon.gameObject);
                    JobsOpen = 0;
                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
                    GameObject mainAudioController = GameObject.Find("inGameSoundController");
                    mainAudioController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();
                    // A third of each cost comes back; for example, a woodCost of 90 refunds 30
                    // wood.
                    GlobalResources.globalWood += woodCost / 3;
                    GlobalResources.globalStone += stoneCost / 3;
                }
                this.transform.position = new Vector3(transform.position.x, transform.position.y - 0.030f, transform.position.z);
                timer -= 1;
            }
            else
            {
                // Destroying the object also stops this coroutine, so this branch runs once.
                mainEntityManager.GetComponent<EntityManagementScript>().AllFarms.Remove(GetComponent<FarmCode>());
                Destroy(this.gameObject);
            }
            yield return new WaitForSeconds(.01f);
        }
    }
    //Saving and Loading
    public void Save(ES2Writer writer)
    {
        // Load reads these values back in the same order and types, so any change here must be
        // mirrored there.
        writer.Write(gameObject.transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);
        writer.Write(percentGrown);
    }
    public void Load(ES2Reader reader)
    {
        gameObject.transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        // The saved value is still read so that the next float read lands on percentGrown.
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again
        percentGrown = reader.Read<float>();
    }
}
