/*
 * Every 0.2 seconds, scales the ore object to match its remaining store. Once the store is empty,
 * it removes the object from the entity manager's AllOre list and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class oreCode : OreClassScript {

    // Use this for initialization
    void Start()
    {
        StartCoroutine(CheckOreAmount());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator CheckOreAmount()
    {
        while(oreStored > -10f)
        {
            yield return new WaitForSeconds(0.2f);
            // For example, 150 ore stored gives a scale of 0.5, and 300 gives full size 1.
            oreScale = oreStored / 300f;
            transform.localScale = new Vector3(oreScale, oreScale, oreScale);
            if(oreStored <= 0)
            {
                mainEntityManager.GetComponent<EntityManagementScript>().AllOre.Remove(gameObject.GetComponent<oreCode>());
                Destroy(gameObject);
            }
        }
    }
}
