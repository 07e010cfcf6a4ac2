/*
 * Drives one placed lumberyard: on wake it registers its LumberyardCode component with the scene's
 * EntityManager, strips the clone suffix from its name and loads the lumberyard1 prefab.
 * ChangeObjectModel copies that prefab's mesh into both the MeshFilter and the MeshCollider, along
 * with its NavMeshObstacle bounds and material. A click either marks the yard selected or starts
 * the demolition, which runs once. Demolition clears open jobs, refunds a third of the wood and
 * stone cost, sinks the model, then unregisters and destroys it. Save and Load stream the name,
 * transform, job counts, work rate and radius in one fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class LumberyardClassScript : MonoBehaviour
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

    //Lumberyard specific attributes
    public float workRate;
    public float woodCost;
    public float stoneCost;
    public List<GameObject> inRangeTreesObjects;
    public Collider[] treesInRange;
    public Collider[] treeColliders;
    public float lumberyardRadius;
    public GameObject workRadiusAnimation;
    public float workRadiusScaleCorrector;
    public GameObject lumberyard1;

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
        // The list stores the LumberyardCode component, and DemolishBuilding removes that same
        // type, so the two must stay in step.
        mainEntityManager.GetComponent<EntityManagementScript>().AllLumberyards.Add(GetComponent<LumberyardCode>());
        // Without stripping "(Clone)", the name would not match "lumberyard1" in
        // ChangeObjectModel, and no model would be applied.
        this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", "");
        Init();
    }
    private void Init()
    {
        // A wrong path or a non-GameObject asset leaves this null, and ChangeObjectModel would
        // then fail.
        lumberyard1 = Resources.Load("Buildings/Raw Materials/Lumberyard/lumberyard1") as GameObject;
    }
    //Destroying Building
    void OnMouseDown()
    {
        // Demolish mode takes priority, so a click in that mode never selects the yard.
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
        switch (gameObject.transform.name)
        {
            case "lumberyard1":
                gameObject.GetComponent<MeshFilter>().sharedMesh = lumberyard1.GetComponent<MeshFilter>().sharedMesh;
                // The collider takes the prefab's render mesh, so clicks hit the new shape.
                gameObject.GetComponent<MeshCollider>().sharedMesh = lumberyard1.GetComponent<MeshFilter>().sharedMesh;
                gameObject.GetComponent<NavMeshObstacle>().center = lumberyard1.GetComponent<NavMeshObstacle>().center;
                gameObject.GetComponent<NavMeshObstacle>().size = lumberyard1.GetComponent<NavMeshObstacle>().size;
                gameObject.GetComponent<Renderer>().material = lumberyard1.GetComponent<Renderer>().sharedMaterial;
                break;
        }
    }
    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        // 400 steps of 0.03 lower the yard by 12 units; with at least 0.01 s per step, that takes
        // at least 4 s.
        int timer = 400;
        bool toCreatePuff = true;
        while (hp > -10000)
        {
            if (timer > 0)
            {
                // Only the first pass does the one-off work, so the refund and the puff happen
                // once per demolition.
                if (toCreatePuff == true)
                {
                    Destroy(selectionIcon.gameObject);
                    // Open jobs drop to zero as soon as demolition starts, while the object still
                    // exists and sinks.
                    JobsOpen = 0;
                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
                    GameObject mainAudioController = GameObject.Find("inGameSoundController");
                    mainAudioController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();
                    // A third of each cost is returned; for example, a woodCost of 120 returns 40
                    // wood.
                    GlobalResources.globalWood += woodCost / 3;
                    GlobalResources.globalStone += stoneCost / 3;
                }
                this.transform.position = new Vector3(transform.position.x, transform.position.y - 0.030f, transform.position.z);
                timer -= 1;
            }
            else
            {
                // This branch runs after the 400th step, and destroying the object stops the
                // coroutine.
                mainEntityManager.GetComponent<EntityManagementScript>().AllLumberyards.Remove(GetComponent<LumberyardCode>());
                Destroy(this.gameObject);
            }
            yield return new WaitForSeconds(.01f);
        }
    }
    //Saving and Loading
    public void Save(ES2Writer writer)
    {
        // Load must read these same values in this same order and type.
        writer.Write(gameObject.transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);
        writer.Write(lumberyardRadius);
    }
    public void Load(ES2Reader reader)
    {
        gameObject.transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();

        JobsTotal = reader.Read<int>();
        JobsOpen = reader.Read<int>();
        // Reading and discarding this value keeps the stream aligned, so lumberyardRadius receives
        // the next float.
        reader.Read<float>(); // workRate: the JobManager adds it back as it hires the loaded workers again
        lumberyardRadius = reader.Read<float>();
    }
}
