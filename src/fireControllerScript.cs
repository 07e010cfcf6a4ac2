/*
 * A fire that adds itself to the event manager's AllFires list on start and runs three coroutines.
 * Every half second it subtracts damageDealt from the hp of the building it collided with,
 * checking building script types in a fixed order. Every three seconds it may start a new fire on
 * a nearby building through EventGenerator.SpawnFire. Every three seconds it also destroys itself
 * once fireHp, lowered by rain, reaches zero. Each exit path removes it from AllFires, whose count
 * drives the on-screen warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fireControllerScript : MonoBehaviour {

    public GameObject mainEventManager;

    /// <summary>
    /// Set only by OnCollisionEnter with a Building-tagged object. While it is null, no damage is
    /// dealt.
    /// </summary>
    public GameObject burnTarget;

    public GameObject coreController;
    /// <summary>
    /// Drawn once per fire, from 2 to 5, and applied every 0.5 seconds. A building therefore loses
    /// 4 to 10 hp per second for each fire on it.
    /// </summary>
    public float damageDealt;

    public GameObject fireObject;

    /// <summary>
    /// Starts at 100, and nothing in this class lowers it. rainEffectCode subtracts 2 per tick, so
    /// under rain alone it reaches 0 after 50 ticks, about 15 seconds.
    /// </summary>
    public float fireHp;
    
    

    // Use this for initialization
    void Start () {
        mainEventManager = GameObject.Find("EventManager");

        // EventGenerator reads this list's Count to decide whether to show the fire warning.
        mainEventManager.GetComponent<EventManagerScript>().AllFires.Add(GetComponent<fireControllerScript>());

        coreController = GameObject.Find("Core Controller");
        fireHp = 100f;

        damageDealt = Random.Range(2f, 5.00f);

        StartCoroutine(ApplyBurningDamage());
        StartCoroutine(FireSpread());
        StartCoroutine(FireHealthMonitor());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnCollisionEnter(Collision col)
    {
        // A later collision with another building replaces the target, so one fire burns at most
        // one building at a time.
        if (col.gameObject.tag == "Building")
        { 
            burnTarget = col.gameObject;
        }
    }
    
    void DetectBuildings(Vector3 center, float radius)
    {
        Collider[] colliders = Physics.OverlapSphere(center, radius);

        // One overlapping collider is picked at random. It may be the fire's own collider or a
        // non-building, and then this attempt spawns nothing.
        int randomBuilding = Random.Range(0, colliders.Length);
        Collider targetCollider = colliders[randomBuilding];

        if (targetCollider.gameObject.tag == "Building")
        {
            // The new fire is placed where a line from the camera to the chosen building first
            // meets layer 11, the same placement FireEvent uses.
            RaycastHit hit = coreController.GetComponent<EventGenerator>().SpawnFire(Camera.main.transform.position, 
                targetCollider.gameObject.transform.position);

            Instantiate(fireObject, hit.point, Quaternion.identity);
        }
    }

    IEnumerator ApplyBurningDamage()
    {
        // The loop stops once fireHp drops to 0; FireHealthMonitor does the destroying.
        while (fireHp > 0f)
        {
            if (burnTarget != null)
            {
                // The type checks run in this order, and only the first script found is damaged.
                // An object with none of these scripts is left unharmed.
                if (burnTarget.GetComponent<HouseClassScript>() != null)
                {
                    if (burnTarget.GetComponent<HouseClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<HouseClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        // Destroy is deferred to the end of the frame, so the Remove below still
                        // runs. A fire whose building is already at 0 hp ends on its next tick.
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<FarmClassScript>() != null)
                {
                    if (burnTarget.GetComponent<FarmClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<FarmClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<LumberyardClassScript>() != null)
                {
                    if (burnTarget.GetComponent<LumberyardClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<LumberyardClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<MetalMineClassScript>() != null)
                {
                    if (burnTarget.GetComponent<MetalMineClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<MetalMineClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<StoneQuarryClassScript>() != null)
                {
                    if (burnTarget.GetComponent<StoneQuarryClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<StoneQuarryClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<ShopClassScript>() != null)
                {
                    if (burnTarget.GetComponent<ShopClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<ShopClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<TempleClassScript>() != null)
                {
                    if (burnTarget.GetComponent<TempleClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<TempleClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }

                else if (burnTarget.GetComponent<WellClassScript>() != null)
                {
                    if (burnTarget.GetComponent<WellClassScript>().hp > 0f)
                    {
                        burnTarget.GetComponent<WellClassScript>().hp -= damageDealt;
                    }

                    else
                    {
                        Destroy(gameObject);
                        mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
                    }
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator FireSpread()
    {
        while (fireHp > 0f)
        {
            //Detection is every 3 seconds

            int fireSpreadProb = Random.Range(1, 10);

            // Random.Range(1, 10) yields 1 to 9, so a spread attempt happens with a 2 in 9 chance
            // every 3 seconds, about once per 13.5 seconds on average.
            if (fireSpreadProb <= 2)
            {
                // The search uses the radius field as set on the SphereCollider, not scaled by the
                // transform.
                DetectBuildings(transform.position, gameObject.GetComponent<SphereCollider>().radius);
            }

            yield return new WaitForSeconds(3f);
        }
    }

    IEnumerator FireHealthMonitor()
    {
        while (GlobalResources.isGameOver == false)
        {
            // This is checked every 3 seconds, so a fire can linger up to that long after rain
            // brings fireHp to 0.
            if (fireHp <= 0f)
            {
                Destroy(gameObject);
                mainEventManager.GetComponent<EventManagerScript>().AllFires.Remove(GetComponent<fireControllerScript>());
            }

            yield return new WaitForSeconds(3f);
        }
    }
}
