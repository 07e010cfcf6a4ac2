/*
 * Places a random number of ore objects around its own position, one per frame, until the count
 * drawn in Start is reached. Each is placed within 15 units on x and z, chosen between ore1 and
 * ore2, and rotated -90 degrees about x.
 */
using UnityEngine;

public class MetalOreGen : MonoBehaviour {

    public int oreSpawnMin;
    public int oreSpawnMax;
    int oreToSpawn;
    int oreSpawned;

    public Camera GameCamera;
    public GameObject ore1, ore2, ore3;

    float xPos, yPos, zPos;

    // Use this for initialization
    void Start () {
        GameCamera = Camera.main;

        // The max is excluded, so equal min and max give exactly that count.
        oreToSpawn = Random.Range(oreSpawnMin, oreSpawnMax);
    }
	
	// Update is called once per frame
	void Update () {
        SpawnOre();
	}

    void SpawnOre()
    {
        if(oreSpawned < oreToSpawn)
        {
            GameObject[] toChooseFrom = new GameObject[] { ore1, ore2 };
            xPos = Random.Range(transform.position.x - 15, transform.position.x + 15);
            yPos = 0f;
            zPos = Random.Range(transform.position.z - 15, transform.position.z + 15);
            Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.Euler(-90, 0, 0));
            oreSpawned++;
        }
    }
}
