/*
 * Checks the stored stone every 0.2 seconds and keeps the object's scale matching it. When the
 * store is empty, it removes the object from the entity manager's AllStone list and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stoneCode : StoneClassScript {

    // Use this for initialization
    void Start()
    {
        StartCoroutine(CheckStoneAmount());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator CheckStoneAmount()
    {
        while (stoneStored > -10f)
        {
            // The scale is set before the first wait, so it is right from the first frame; 250
            // stored gives 0.5.
            stoneScale = stoneStored / 500f;
            transform.localScale = new Vector3(stoneScale, stoneScale, stoneScale);
            if (stoneStored <= 0)
            {
                mainEntityManager.GetComponent<EntityManagementScript>().AllStone.Remove(gameObject.GetComponent<stoneCode>());
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
