/*
 * Scatters the objects of the starting map. Start draws a random count for each kind of object and
 * sizes the spawn area from the main camera's CamController pan limits. The first Update then
 * places every object of every kind in that single frame. Each Spawn method loops over its full
 * count and bumps its spawned counter, so on later frames the counter guards skip all work.
 * GenerateNavMesh is called once, after the first round of spawning.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnvGenerator : MonoBehaviour {

    [Range(20, 150)]
    public int forestSpawnMin;
    [Range(151, 500)]
    public int forestSpawnMax;
    /// <summary>
    /// Drawn once in Start; spawning stops once the matching spawned counter reaches it.
    /// </summary>
    int forestsToSpawn;
    int forestsSpawned;

    [Range(2, 5)]
    public int oreSpawnMin;
    [Range(12, 15)]
    public int oreSpawnMax;
    int oreToSpawn;
    int oreSpawned;

    [Range(5, 10)]
    public int stoneSpawnMin;
    [Range(12, 18)]
    public int stoneSpawnMax;
    int stoneToSpawn;
    int stoneSpawned;

    [Range(2, 20)]
    public int mountainSpawnMin;
    [Range(21, 100)]
    public int mountainSpawnMax;
    int mountainsToSpawn;
    int mountainsSpawned;

    [Range(40, 80)]
    public int groundTextureSpawnMin;
    [Range(81, 1000)]
    public int groundTextureSpawnMax;
    int groundTexturesToSpawn;
    int groundTexturesSpawned;

    public Camera GameCamera;
    public GameObject forest, oreSpawner, stoneSpawner, mountain1, mountain2, mountain3, groundTexture1, groundTexture2, groundTexture3, groundTexture4;

    float xPos, yPos, zPos, spawnWidth, spawnHeight, spawnEdgeOffset;

    bool generatedStartNavMesh;

    // Use this for initialization
    void Start () {
        generatedStartNavMesh = false;

        // Integer Random.Range excludes the max, so a min of 100 and a max of 200 give 100 to 199
        // forests.
        forestsToSpawn = Random.Range(forestSpawnMin, forestSpawnMax);
        oreToSpawn = Random.Range(oreSpawnMin, oreSpawnMax);
        stoneToSpawn = Random.Range(stoneSpawnMin, stoneSpawnMax);
        groundTexturesToSpawn = Random.Range(groundTextureSpawnMin, groundTextureSpawnMax);
        mountainsToSpawn = Random.Range(mountainSpawnMin, mountainSpawnMax);

        GameCamera = Camera.main;

        // The spawn half-extents are 65% of the camera pan limits, so a panLimit.x of 100 gives a
        // spawnWidth of 65.
        spawnEdgeOffset = 0.65f;
        // If Camera.main has no CamController, GetComponent returns null and reading panLimit
        // throws, so no extents are set.
        spawnHeight = GameCamera.GetComponent<CamController>().panLimit.y * spawnEdgeOffset;
        spawnWidth = GameCamera.GetComponent<CamController>().panLimit.x * spawnEdgeOffset;
    }

    // Update is called once per frame
    void Update () {
        // Ground textures are placed first, before the forest, ore, stone and mountain spawners.
        SpawnGroundTextures();
        SpawnForests();
        SpawnOre();
        SpawnStone();
        SpawnMountains();

        // The flag makes GenerateNavMesh run only in the first frame, after that frame's spawning.
        if(generatedStartNavMesh == false)
        {
            GenerateNavMesh();
            generatedStartNavMesh = true;
        }
    }

    void SpawnForests()
    {
        // The loop places all forestsToSpawn in this one call, so the guard is false on every
        // later frame.
        if(forestsSpawned < forestsToSpawn)
        {
            for(int i = 0; i < forestsToSpawn; i++)
            {
                // x runs over plus or minus spawnWidth*1.2 and z over plus or minus
                // spawnHeight*1.2; e.g. extents of 65 and 52 give -78 to 78 and -62.4 to 62.4.
                xPos = Random.Range(-spawnWidth * 1.2f, spawnWidth * 1.2f);
                yPos = 0.1f;
                zPos = Random.Range(-spawnHeight * 1.2f, spawnHeight * 1.2f);
                Instantiate(forest, new Vector3(xPos, yPos, zPos), Quaternion.identity);
                forestsSpawned++;
            }
        }
    }

    void SpawnOre()
    {
        if(oreSpawned < oreToSpawn)
        {
            for(int i = 0; i < oreToSpawn; i++)
            {
                xPos = Random.Range(-spawnWidth * 1.2f, spawnWidth * 1.2f);
                yPos = 0.1f;
                zPos = Random.Range(-spawnHeight * 1.2f, spawnHeight * 1.2f);
                Instantiate(oreSpawner, new Vector3(xPos, yPos, zPos), Quaternion.identity);
                oreSpawned++;
            }
        }
    }

    void SpawnStone()
    {
        if(stoneSpawned < stoneToSpawn)
        {
            for(int i = 0; i < stoneToSpawn; i++)
            {
                xPos = Random.Range(-spawnWidth * 1.2f, spawnWidth * 1.2f);
                yPos = 0.1f;
                zPos = Random.Range(-spawnHeight * 1.2f, spawnHeight * 1.2f);
                Instantiate(stoneSpawner, new Vector3(xPos, yPos, zPos), Quaternion.identity);
                stoneSpawned++;
            }
        }
    }

    void SpawnMountains()
    {
        if(mountainsSpawned < mountainsToSpawn)
        {
            // Each mountain picks one of the three prefabs with equal odds, because integer
            // Random.Range(0, 3) yields 0, 1 or 2.
            GameObject[] toChooseFrom = new GameObject[] { mountain1, mountain2, mountain3 };
            for(int i = 0; i < mountainsToSpawn; i++)
            {
                xPos = Random.Range(-spawnWidth * 1.2f, spawnWidth * 1.2f);
                yPos = 0.1f;
                zPos = Random.Range(-spawnHeight * 1.2f, spawnHeight * 1.2f);
                Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.identity);
                mountainsSpawned++;
            }
        }
    }

    void SpawnGroundTextures()
    {
        if(groundTexturesSpawned < groundTexturesToSpawn)
        {
            GameObject[] toChooseFrom = new GameObject[] { groundTexture1, groundTexture2, groundTexture3, groundTexture4 };
            for(int i = 0; i < groundTexturesToSpawn; i++)
            {
                xPos = Random.Range(-spawnWidth * 1.2f, spawnWidth * 1.2f);
                // Ground textures get a random height between 0.01 and 0.06 rather than the fixed
                // 0.1 the other objects use, so overlapping patches sit at slightly different
                // heights.
                yPos = Random.Range(0.01f, 0.06f);
                zPos = Random.Range(-spawnHeight * 1.2f, spawnHeight * 1.2f);
                Instantiate(toChooseFrom[Random.Range(0, toChooseFrom.Length)], new Vector3(xPos, yPos, zPos), Quaternion.identity);
                groundTexturesSpawned++;
            }
        }
    }

    void GenerateNavMesh()
    {
    }
}
