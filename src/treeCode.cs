/*
 * Every 0.2 seconds, scales the tree to match its stored wood. Once the wood is used up, it takes
 * the tree out of the entity manager's AllTrees list and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class treeCode : TreeClassScript {

    // Use this for initialization
    void Start()
    {
        StartCoroutine(CheckWoodAmount());
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Functions

    IEnumerator CheckWoodAmount()
    {
        while (woodStored > -10)
        {
            yield return new WaitForSeconds(0.2f);
            // The first resize comes only after a 0.2 second wait; 300 wood gives a scale of 1 and
            // 150 gives 0.5.
            treeScale = woodStored / 300f;
            transform.localScale = new Vector3(treeScale, treeScale, treeScale);
            if(woodStored <= 0)
            {
                mainEntityManager.GetComponent<EntityManagementScript>().AllTrees.Remove(gameObject.GetComponent<treeCode>());
                Destroy(gameObject);
            }
        }
    }

    #endregion
}
