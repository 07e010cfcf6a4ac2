/*
 * Controls one well building. Awake registers the well in the entity manager's AllWells list,
 * trims the (Clone) suffix and loads the smallWell1 prefab. ChangeObjectModel copies that prefab's
 * mesh, collider, navigation obstacle and materials when the well's name is smallWell1. A click
 * either starts demolition, when demolishing is enabled, or selects the well. Demolition refunds
 * part of the build cost, sinks the model step by step, then removes the well from AllWells and
 * destroys it. Save and Load store the transform and job figures in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine;

public class WellClassScript : MonoBehaviour
{
    public GameObject mainEntityManager;

    public GameObject demolishPuff;
    public float hp;
    bool isBeingDemolished;

    public bool isSelected;

    public string buildingName;

    public Text mainInfoTitleTextBox;
    public Text mainInfoSubTextBox;

    public bool displayingBuildingInfo;

    public GameObject[] settlerList;

    public GameObject selectionIcon;
    public bool createdSelectionIcon;
    public bool selectionIconVisible;

    public GameObject workRadiusAnimation;

    public int JobsTotal;
    public int JobsOpen;
    public int JobsFull;
    public Text jobCreationInfoText;
    public float workRate;
    public float woodCost;
    public float stoneCost;

    public GameObject[] globalSettlers;
    public List<GameObject> workers;


    public Renderer myRend;
    public bool didRandomize;
    public Material[] mats;
    public int roofArrayAccessVar;
    public Material roofColor1;
    public Material roofColor2;
    public Material roofColor3;

    private void Awake()
    {
        mainEntityManager = GameObject.Find("EntityManager");
        mainEntityManager.GetComponent<EntityManagementScript>().AllWells.Add(GetComponent<wellCode>());
        transform.name = transform.name.Replace("(Clone)", "");
        Init();
    }

    #region preload models
    public GameObject well1;
    void Init()
    {
        well1 = (GameObject)Resources.Load("Buildings/City Services/Wells/smallWell1");
    }
    #endregion

    void OnMouseDown()
    {
        // Demolition mode is checked first, so a click in that mode never selects the well.
        if (GlobalResources.canDemolish == true)
        {
            StartCoroutine(DemolishBuilding());
        }
        else if (GlobalResources.canInteractWithWorld == true)
        {
            isSelected = true;
            GlobalResources.canInteractUI = false;
        }
    }
    public void ChangeObjectModel()
    {
        switch (transform.name)
        {
            case "smallWell1":
                GetComponent<MeshFilter>().sharedMesh = well1.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<BoxCollider>().center = well1.GetComponent<BoxCollider>().center;
                GetComponent<BoxCollider>().size = well1.GetComponent<BoxCollider>().size;
                // The obstacle is resized along with the collider, so navigation agents avoid the
                // same footprint that clicks hit.
                GetComponent<NavMeshObstacle>().center = well1.GetComponent<NavMeshObstacle>().center;
                GetComponent<NavMeshObstacle>().size = well1.GetComponent<NavMeshObstacle>().size;
                GetComponent<Renderer>().materials = well1.GetComponent<Renderer>().sharedMaterials;
                break;
        }

    }
    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        // 400 steps of 0.03 units sink the well 12 units in total. Each step waits at least 0.01
        // seconds and one frame, so at 60 frames per second demolition takes about 6.7 seconds.
        int timer = 400;
        bool toCreatePuff = true;
        // hp is not changed inside this loop; the loop ends when Destroy removes the object, which
        // stops this coroutine.
        while (hp > -100000)
        {
            if (timer > 0)
            {
                // Only on the first step: the icon is removed, open jobs are zeroed, a puff and a
                // sound play, and a third of the cost is refunded. For example, woodCost 30 and
                // stoneCost 12 return 10 wood and 4 stone.
                if (toCreatePuff == true)
                {
                    Destroy(selectionIcon.gameObject);

                    JobsOpen = 0;

                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;

                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();

                    GlobalResources.globalWood += (woodCost / 3);
                    GlobalResources.globalStone += (stoneCost / 3);
                }
                transform.position = new Vector3 (transform.position.x, transform.position.y-0.03f, transform.position.z);
                timer--;
            }
            else
            {
                // Removing the entry here keeps the next save from writing a well that no longer
                // exists.
                mainEntityManager.GetComponent<EntityManagementScript>().AllWells.Remove(GetComponent<wellCode>());
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }


    public void Save(ES2Writer writer)
    {
        writer.Write(transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);

        // Only these three job values follow the transform; JobsFull and the workers list are not
        // stored.
        writer.Write(JobsTotal);
        writer.Write(JobsOpen);
        writer.Write(workRate);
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
    }
}
