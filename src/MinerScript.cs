/*
 * While hp is above zero, a coroutine checks moveToWorkplace every 0.35 seconds. When the flag is
 * set, it paths the SettlerCore's NavMeshAgent to a random point around the workplace and resets
 * the flag, giving one trip per request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MinerScript : MonoBehaviour {

    public GameObject workplace;
    public SettlerCore settlersCore;
	
	public bool moveToWorkplace, toWork, toReturnResource;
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
	void Update () {

		
	}
	
	IEnumerator MoveToWork (){
		
		while (settlersCore.hp > 0){
			
			if (moveToWorkplace == true){
				
				// Offsets are whole numbers from -15 to 14, because integer Random.Range never
				// returns its upper bound.
				xOffset = Random.Range(-15,15);
				zOffset = Random.Range(-15,15);
				
				settlersCore.navMeshSelf.SetDestination(new Vector3(workplace.transform.position.x + xOffset, 
																	workplace.transform.position.y, 
																	workplace.transform.position.z + zOffset));
																	
				moveToWorkplace = false;
				
			}
			
			yield return new WaitForSeconds(0.35f);
			
		} 
		
	}
}
