/*
 * Lets rain grow crops and weaken fires. Every 0.3 seconds it finds the colliders in a sphere and
 * adds 0.7 to each FarmCode's percentGrown or subtracts 2 from each fire's fireHp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rainEffectCode : MonoBehaviour {

    public GameObject[] people;

    // Use this for initialization
    void Start()
    {
        people = GameObject.FindGameObjectsWithTag("Person");

        StartCoroutine(CheckForTargets());
    }

    void DetectTargets(Vector3 center, float radius)
    {
        Collider[] colliders = Physics.OverlapSphere(center, radius);

        for (int i = 0; i < colliders.Length; i++)
        {
            // An object that has a FarmCode is never also checked for a fire.
            if (colliders[i].gameObject.GetComponent<FarmCode>())
            {
                FarmCode farmHealScript = colliders[i].gameObject.GetComponent<FarmCode>();
                farmHealScript.percentGrown += 0.7f;
            }
            else if (colliders[i].gameObject.GetComponent<fireControllerScript>())
            {
                fireControllerScript fireHealScript = colliders[i].gameObject.GetComponent<fireControllerScript>();
                fireHealScript.fireHp -= 2;
            }
        }
    }

    //called every 0.3 secs to make sure it can heal targets
    IEnumerator CheckForTargets()
    {
        while (GlobalResources.isGameOver == false)
        {
            // The sphere is centred 30 below this object and uses the SphereCollider's radius. A
            // farm inside gains about 2.33 percentGrown per second.
            DetectTargets(new Vector3(transform.position.x, transform.position.y - 30, transform.position.z), gameObject.GetComponent<SphereCollider>().radius);
            yield return new WaitForSeconds(0.3f);
        }
    }
}
