using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FarmerScript : MonoBehaviour {

    public GameObject workplace;
    public SettlerCore settlersCore;

    public bool moveToWorkplace;
    /// <summary>
    /// Setting moveToWorkplace true sends the farmer to a new random spot beside the workplace
    /// once, then it is cleared.
    /// </summary>
    public bool toWork; //To make sure settler stays at the farm
    public bool toReturnResource; //To make sure settler goes back to storage house to drop off resources

    public float xOffset;
    public float zOffset;

    // Use this for initialization
    void Start () {
        settlersCore = gameObject.GetComponent<SettlerCore>();

        moveToWorkplace = false;
        toWork = false;
        toReturnResource = false;

        StartCoroutine(MoveToWork());
    }

    // Update is called once per frame
    void Update () {
    }

    //Walks the farmer to the farm 
    IEnumerator MoveToWork()
    {
        while (settlersCore.hp > 0)
        {
            if (moveToWorkplace == true)
            {
                // Int Random.Range gives -5 to 4, so the spot is skewed slightly toward negative x
                // and z.
                xOffset = Random.Range(-5, 5);
                zOffset = Random.Range(-5, 5);

                settlersCore.navMeshSelf.SetDestination(new Vector3(workplace.transform.position.x + xOffset, workplace.transform.position.y,
                    workplace.transform.position.z + zOffset));

                moveToWorkplace = false;
            }

            yield return new WaitForSeconds(0.35f);
        }
    }
}
