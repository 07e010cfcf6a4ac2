/*
 * Every second while the settler's hp is above zero, checks moveToWorkplace. When it is set, the
 * SettlerCore's NavMeshAgent is sent to a random point near the workplace and the flag is cleared.
 * One request yields one trip, started up to a second late.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ShopkeeperScript : MonoBehaviour {

    public GameObject workplace;
    public SettlerCore settlersCore;
	
	public bool moveToWorkplace, arrivedAtWork, toWork, toReturnResource;
	public float xOffset, zOffset;
	
    // Use this for initialization
    void Start () {

        settlersCore = this.gameObject.GetComponent<SettlerCore>();
		
		moveToWorkplace = false;
		toWork = false;
		toReturnResource = false;
		
		StartCoroutine (MoveToWork());
	}
	
	// Update is called once per frame
	void Update () {}
	
	IEnumerator MoveToWork (){
		
		while (settlersCore.hp > 0){
			
			if (moveToWorkplace == true){
				
				// Integer offsets from -5 to 4 keep the spot close to the workplace.
				xOffset = Random.Range(-5,5);
				zOffset = Random.Range(-5,5);
				
				settlersCore.navMeshSelf.SetDestination(new Vector3(workplace.transform.position.x + xOffset, 
																	workplace.transform.position.y, 
																	workplace.transform.position.z + zOffset));
																	
				moveToWorkplace = false;
				
			}
			
			yield return new WaitForSeconds(1f);
			
		} 
		
	}
}
