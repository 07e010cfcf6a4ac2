/*
 * Grows a random number of trees around the spawner object, placing one per frame. Start draws
 * treesToSpawn, and each Update drops one tree at a random point within 15 units of the spawner on
 * x and z until that count is reached.
 */
using UnityEngine;

public class ForestGen : MonoBehaviour {

    public int treeSpawnMin;
    public int treeSpawnMax;
    int treesToSpawn;
    int treesSpawned;

    public int grassSpawnMin;
    public int grassSpawnMax;
    int grassToSpawn;
    int grassSpawned;

    public Camera GameCamera;
    public GameObject tree1, tree2, tree3, tree4, grass1, grass2, grass3;

    float xPos, yPos, zPos;

    // Use this for initialization
    void Start () {
        GameCamera = Camera.main;

        // Integer Random.Range excludes the max, so a min of 5 and a max of 10 give 5 to 9 trees;
        // equal values give exactly that number.
        treesToSpawn = Random.Range(treeSpawnMin, treeSpawnMax);
        grassToSpawn = Random.Range(grassSpawnMin, grassSpawnMax);
    }
	
	// Update is called once per frame
	void Update () {
        SpawnTrees();
	}

    void SpawnTrees()
    {
        if(treesSpawned < treesToSpawn)
        {
            // Each tree is chosen between tree1 and tree2 with equal odds.
            GameObject[] toChooseFrom = new GameObject[] { tree1, tree2 };
            xPos = Random.Range(transform.position.x - 15, transform.position.x + 15);
            yPos = 0f;
            zPos = Random.Range(transform.position.z - 15, transform.position.z + 15);
            // Each tree sits at height 0 and is rotated -90 degrees about x.
            Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.Euler(-90, 0, 0));
            treesSpawned++;
        }
    }

    void SpawnGrass()
    {
        if(grassSpawned < grassToSpawn)
        {
            GameObject[] toChooseFrom = new GameObject[] { grass1, grass2, grass3 };
            xPos = Random.Range(transform.position.x - 15, transform.position.x + 15);
            yPos = 1f;
            zPos = Random.Range(transform.position.z - 15, transform.position.z + 15);
            Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.Euler(10, 50, 0));
            grassSpawned++;
        }
    }
}
