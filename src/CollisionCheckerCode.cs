/*
 * Acts as a short-lived placement probe for a structure. On start it looks up the city core and
 * waits half a second, while OnCollisionEnter sets a flag if it touches an object tagged Building,
 * Tree or Mountain. When the wait ends, a clear probe spawns structureToBuild at ground level with
 * a random yaw. A blocked probe may instead spawn a new probe up to 6 units away on X and Z.
 * Either way the probe destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollisionCheckerCode : MonoBehaviour {

    public bool buildingHasCollilded;
    public GameObject cityCore;
    public GameObject structureToBuild;
    public GameObject collisionChecker;

    public float rotationCorrector;
    
    
    // Start is called before the first frame update
    void Start() {
        buildingHasCollilded = false;

        cityCore = GameObject.Find("CityCore(Clone)");

        StartCoroutine(DeleteAfterInitialCheck());
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Contacts with any other tag are ignored, and the flag is never reset, so a single hit during
    /// the wait blocks placement.
    /// </summary>
    void OnCollisionEnter(Collision col) {
        if (col.gameObject.tag == "Building") {
            buildingHasCollilded = true;
        }

        if (col.gameObject.tag == "Tree") {
            buildingHasCollilded = true;
        }

        if (col.gameObject.tag == "Mountain") {
            buildingHasCollilded = true;
        }
    }

    IEnumerator DeleteAfterInitialCheck() {
        // The half-second delay gives the physics engine time to report overlaps before the flag
        // is read.
        yield return new WaitForSeconds(0.5f);


        if (buildingHasCollilded == false) {
            float[] rotationAngles = { 45, 90, 135, 180, 225, 270, 315, 360 };
            // The structure is placed at y = 0 with a yaw of a multiple of 45 degrees; its X tilt
            // comes from rotationCorrector.
            Instantiate(structureToBuild, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.Euler(rotationCorrector, rotationAngles[Random.Range(0, rotationAngles.Length)], 0));
            Destroy(gameObject);
        } else {

            float spawnCoordX = transform.position.x + (Random.Range(-6f, 6f));
            float spawnCoordZ = transform.position.z + (Random.Range(-6f, 6f));

            float collisionCheckSpawnChance = Random.Range(0.1f, 0.99f);

            // With the roll in 0.1–0.99, a value of 0.2 or more occurs about (0.99 − 0.2) / 0.89 ≈
            // 89% of the time, so roughly one blocked probe in nine ends the search.
            if (collisionCheckSpawnChance >= 0.2f)  {
                float[] rotationAngles = { 45, 90, 135, 180, 225, 270, 315, 360 };
                Instantiate(collisionChecker, new Vector3(spawnCoordX, 4, spawnCoordZ), Quaternion.Euler(0, rotationAngles[Random.Range(0, rotationAngles.Length)], 0));
            }

            Destroy(gameObject);

        }
    }

}
