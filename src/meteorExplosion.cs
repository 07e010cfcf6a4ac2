/*
 * Applies a meteor blast's damage once, on spawn. Every Person-tagged object and each
 * Building-tagged object within blastRadius of this object's position loses damageDealt hit
 * points. The explosion object then lingers for effectDuration seconds and destroys itself, so the
 * duration affects only how long it stays, not how much damage lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class meteorExplosion : MonoBehaviour
{
    /// <summary>
    /// Distances are measured between transform positions. A target exactly at blastRadius still
    /// counts because the test uses &gt;=.
    /// </summary>
    public float blastRadius;
    public float damageDealt;
    public float effectDuration;

    /// <summary>
    /// Both arrays are filled in Start from tag lookups and hold a snapshot of the scene at the
    /// moment the explosion appears.
    /// </summary>
    public GameObject[] people;
    public GameObject[] buildings;
    // Use this for initialization
    void Start()
    {
        people = GameObject.FindGameObjectsWithTag("Person");
        // Destruction is scheduled first but only happens after the wait, so the damage passes
        // below finish in this same frame.
        StartCoroutine(DestroyExplosion());

        for(int i = 0; i < people.Length; i++)
        {
            // With a blastRadius of 10, a settler 10 units away is hit but one 10.1 units away is
            // not.
            if(blastRadius >= Vector3.Distance(transform.position, people[i].transform.position)){
                people[i].GetComponent<SettlerCore>().hp -= damageDealt;
            }
        }

        buildings = GameObject.FindGameObjectsWithTag("Building");
        if(buildings != null)
        {
            for (int i = 0; i < buildings.Length; i++)
            {
                if (buildings[i] != null)
                {
                    if (blastRadius >= Vector3.Distance(transform.position, buildings[i].transform.position))
                    {
                        // Only the first matching building component in this chain takes damage,
                        // so an object carrying two of these types is hit once.
                        if(buildings[i].GetComponent<HouseCode>() != null)
                        {
                            buildings[i].GetComponent<HouseCode>().hp -= damageDealt;
                        }
                        else if(buildings[i].GetComponent<ShopCode>() != null)
                        {
                            buildings[i].GetComponent<ShopCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<SmallTempleCode>() != null)
                        {
                            buildings[i].GetComponent<SmallTempleCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<LumberyardCode>() != null)
                        {
                            buildings[i].GetComponent<LumberyardCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<FarmCode>() != null)
                        {
                            buildings[i].GetComponent<FarmCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<MetalMineCode>() != null)
                        {
                            buildings[i].GetComponent<MetalMineCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<StoneQuarryCode>() != null)
                        {
                            buildings[i].GetComponent<StoneQuarryCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<wellCode>() != null)
                        {
                            buildings[i].GetComponent<wellCode>().hp -= damageDealt;
                        }
                        else if (buildings[i].GetComponent<dirtRoadCode>() != null)
                        {
                            buildings[i].GetComponent<dirtRoadCode>().hp -= damageDealt;
                        }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Waits effectDuration scaled seconds, then removes the explosion object.
    /// </summary>
    IEnumerator DestroyExplosion()
    {

        yield return new WaitForSeconds(effectDuration);
        Destroy(gameObject);
    }
}
