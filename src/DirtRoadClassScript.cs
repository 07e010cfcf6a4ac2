/*
 * Manages one dirt road piece. In Awake it registers its dirtRoadCode component in the
 * EntityManager's AllDirtRoads list and loads three road prefabs from Resources. ChangeObjectModel
 * copies mesh, collider convexity and materials from the prefab that matches the object's name.
 * Save and Load move name, transform and hp through ES2 in one fixed order. A click while
 * GlobalResources.canDemolish is set starts DemolishBuilding, which refunds part of the stone
 * cost, sinks the piece, then unregisters and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirtRoadClassScript : MonoBehaviour
{
    public GameObject mainEntityManager;

	public GameObject dirtRoadStraight;
	public GameObject dirtRoadRightTurn;
	public GameObject dirtRoadLeftTurn;

    public float hp;
    bool isBeingDemolished;

    public GameObject demolishPuff;
    public float stoneCost;
	
	void Awake()
	{
	    // Looked up by exact name, so the scene must contain an object called EntityManager.
	    mainEntityManager = GameObject.Find("EntityManager");
        mainEntityManager.GetComponent<EntityManagementScript>().AllDirtRoads.Add(GetComponent<dirtRoadCode>());
        
        // Turns "roadStraight(Clone)" into "roadStraight", so the name matches the cases in
        // ChangeObjectModel and round-trips through Save.
        transform.name = transform.name.Replace("(Clone)", string.Empty);
        
        // Every new piece starts at 100; Load overwrites this with the saved value.
        hp = 100f;

		Init();
	}
	
	void Init()
	{
		// Paths are relative to a Resources folder, and a missing asset loads as null.
		dirtRoadStraight = (GameObject)Resources.Load("Buildings/Infrastructure/Dirt Roads/roadStraight");
		dirtRoadLeftTurn = (GameObject)Resources.Load("Buildings/Infrastructure/Dirt Roads/roadLeftTurn");
		dirtRoadRightTurn = (GameObject)Resources.Load("Buildings/Infrastructure/Dirt Roads/roadRightTurn");
	}
	
    void OnMouseDown()
    {
        if (GlobalResources.canDemolish == true)
        {
            StartCoroutine(DemolishBuilding());
        }
    }
	
	public void ChangeObjectModel()
	{
		// Chooses by name, so any name other than the three cases leaves the model unchanged. Call
		// it after the name is final, such as after Load.
		switch(transform.name)
		{
			case "roadStraight":
				GetComponent<MeshFilter>().sharedMesh = dirtRoadStraight.GetComponent<MeshFilter>().sharedMesh;
				GetComponent<MeshCollider>().convex = dirtRoadStraight.GetComponent<MeshCollider>().convex;
				GetComponent<Renderer>().materials = dirtRoadStraight.GetComponent<Renderer>().sharedMaterials;
			break;
			
			case "roadLeftTurn":
				GetComponent<MeshFilter>().sharedMesh = dirtRoadLeftTurn.GetComponent<MeshFilter>().sharedMesh;
				GetComponent<MeshCollider>().convex = dirtRoadLeftTurn.GetComponent<MeshCollider>().convex;
				GetComponent<Renderer>().materials = dirtRoadLeftTurn.GetComponent<Renderer>().sharedMaterials;
			break;
			
			case "roadRightTurn":
				GetComponent<MeshFilter>().sharedMesh = dirtRoadRightTurn.GetComponent<MeshFilter>().sharedMesh;
				GetComponent<MeshCollider>().convex = dirtRoadRightTurn.GetComponent<MeshCollider>().convex;
				GetComponent<Renderer>().materials = dirtRoadRightTurn.GetComponent<Renderer>().sharedMaterials;
			break;
		}
	}
	
	/// <summary>
	/// Load reads these five values back in this exact order, so both methods must change together.
	/// </summary>
	public void Save(ES2Writer writer)
	{

		writer.Write(transform.name);
		writer.Write(transform.position);
		writer.Write(transform.rotation);
		writer.Write(transform.localScale);

        writer.Write(hp);
	}
	
	public void Load(ES2Reader reader)
	{
        transform.name = reader.Read<string>();
		transform.position = reader.Read<Vector3>();
		transform.rotation = reader.Read<Quaternion>();
		transform.localScale = reader.Read<Vector3>();

        hp = reader.Read<float>();
	}

    public IEnumerator DemolishBuilding()
    {
        // Runs once: a second click, or a fire, while it sinks refunds nothing more.
        if (isBeingDemolished) yield break;
        isBeingDemolished = true;
        // The piece sinks for 400 ticks at 0.03 units each, 12 units in all. Each tick waits at
        // least 0.01 seconds, so sinking takes about four seconds or more.
        int timer = 400;
        bool toCreatePuff = true;
        
        // hp is not changed inside this loop, so the loop ends through Destroy, which stops the
        // coroutine along with the object.
        while(hp > -10000)
        {
            if(timer > 0)
            {
                // Puff, sound and refund happen only on the first tick. A stoneCost of 30 returns
                // 10 stone.
                if(toCreatePuff == true)
                {
                    Instantiate(demolishPuff, transform.position, transform.rotation);
                    toCreatePuff = false;
                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().DemolishSoundEffect();
                    GlobalResources.globalStone += stoneCost / 3;
                }
                transform.position = new Vector3(transform.position.x, transform.position.y - .03f, transform.position.z);
                timer = timer - 1;
            }

            else
            {
                // Removes the same component that Awake added, so the list holds no destroyed
                // roads.
                mainEntityManager.GetComponent<EntityManagementScript>().AllDirtRoads.Remove(GetComponent<dirtRoadCode>());
                Destroy(gameObject);
            }

            yield return new WaitForSeconds(.01f);
        }
    }
}
