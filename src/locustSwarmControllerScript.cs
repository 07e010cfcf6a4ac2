/*
 * A locust swarm that adds itself to the event manager's AllLocusts list, picks a random farm from
 * the entity manager and flies to a point five units above it. Once close enough it sets
 * toEatCrop. From then on, every half second it lowers the farm's percentGrown and loses 2 hp
 * itself. A health check ten times a second removes it from the list and destroys it at zero hp,
 * which happens almost at once when there is no farm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class locustSwarmControllerScript : MonoBehaviour {

    public GameObject farmTarget;

    public GameObject coreController;
    public GameObject mainEventManager;
    public GameObject mainEntityController;

    public float cropEaten;
    public bool toEatCrop;

    public float swarmHp;
    public float swarmSpeed;

    void Start () {
        coreController = GameObject.Find("Core Controller");
        mainEntityController = GameObject.Find("EntityManager");
        mainEventManager = GameObject.Find("EventManager");

        mainEventManager.GetComponent<EventManagerScript>().AllLocusts.Add(GetComponent<locustSwarmControllerScript>());

        swarmHp = 100f;
        swarmSpeed = 35f;

        // Integer Random.Range excludes its max, so each bite removes 3, 4 or 5 from percentGrown.
        cropEaten = Random.Range(3, 6);
        toEatCrop = false;
        SelectTargetFarm();

        StartCoroutine(CheckForHealth());
        StartCoroutine(EatCrop());
        StartCoroutine(MoveTowardsTarget());
    }

    void SelectTargetFarm()
    {
        if (mainEntityController.GetComponent<EntityManagementScript>().AllFarms.Count > 0)
        {
            farmTarget = mainEntityController.GetComponent<EntityManagementScript>().
                AllFarms[Random.Range(0, mainEntityController.GetComponent<EntityManagementScript>().AllFarms.Count)].gameObject;
        }
        else
        {
            // Zero hp stops the other loops and lets CheckForHealth destroy the swarm within 0.1
            // seconds.
            swarmHp = 0f;
        }
    }
	
    //Goes after the swarm target
	IEnumerator MoveTowardsTarget () {
        while (swarmHp > 0)
        {
            // One step for each 0.15 seconds that the loop waits.
            float step = swarmSpeed * 0.15f;

            // A target destroyed mid-flight also ends the swarm.
            if (farmTarget == null)
            {
                swarmHp = 0f;
            }

            else if (Vector3.Distance(farmTarget.transform.position, transform.position) > 5f)
            {
                // Aiming 5 above the farm makes arrival exact: at that point the distance to the
                // farm is 5, which is not above 5, so the else branch sets toEatCrop. At speed 35,
                // each tick moves 5.25 units.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(farmTarget.transform.position.x,
                    farmTarget.transform.position.y + 5f, farmTarget.transform.position.z), step);
            }

            else
            {
                toEatCrop = true;
            }

            yield return new WaitForSeconds(0.15f);
        }
    }

    IEnumerator EatCrop()
    {
        while (swarmHp > 0)
        {
            if (farmTarget != null)
            {
                if (farmTarget.GetComponent<FarmClassScript>() != null)
                {
                    if (farmTarget.GetComponent<FarmClassScript>().hp > 0f)
                    {
                        // The check is made before the bite, so one bite can take percentGrown
                        // below zero, for example 2 minus 5 gives -3. toEatCrop is never reset.
                        if (toEatCrop == true && farmTarget.GetComponent<FarmClassScript>().percentGrown >= 0f)
                        {
                            farmTarget.GetComponent<FarmClassScript>().percentGrown -= cropEaten;

                            // At 2 hp per bite, a swarm starting at 100 hp eats 50 times, about 25
                            // seconds, before it dies.
                            swarmHp -= 2f;
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator CheckForHealth()
    {
        while (GlobalResources.isGameOver == false)
        {
            if (swarmHp <= 0f)
            {
                mainEventManager.GetComponent<EventManagerScript>().AllLocusts.Remove(GetComponent<locustSwarmControllerScript>());
                Destroy(gameObject);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

}
