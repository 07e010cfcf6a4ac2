/*
 * Places a random number of stone objects around its own position, one per frame, until the count
 * drawn in Start is reached. Each is placed within 15 units on x and z and chosen with equal odds
 * from four prefabs.
 */
using UnityEngine;

public class StoneGen : MonoBehaviour {

    public int stoneSpawnMin;
    public int stoneSpawnMax;
    int stoneToSpawn;
    int stoneSpawned;

    public Camera GameCamera;
    public GameObject stone1, stone2, stone3, stone4;

    float xPos, yPos, zPos;

    // Use this for initialization
    void Start () {
        GameCamera = Camera.main;

        stoneToSpawn = Random.Range(stoneSpawnMin, stoneSpawnMax);
    }
	
	// Update is called once per frame
	void Update () {
        SpawnStone();
	}

    void SpawnStone()
    {
        if(stoneSpawned < stoneToSpawn)
        {
            GameObject[] toChooseFrom = new GameObject[] { stone1, stone2, stone3, stone4 };
            xPos = Random.Range(transform.position.x - 15, transform.position.x + 15);
            yPos = 0f;
            zPos = Random.Range(transform.position.z - 15, transform.position.z + 15);
            // Each stone sits at height 0 and is rotated -90 degrees about x.
            Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.Euler(-90, 0, 0));
            stoneSpawned++;
        }
    }
}
