/*
 * A coroutine polls every 0.35 seconds while the settler's hp is above zero. Whenever
 * moveToWorkplace is set, it sends the SettlerCore's NavMeshAgent to a random spot near the
 * workplace and clears the flag, so each request causes one trip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ForesterScript : MonoBehaviour {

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
	void Update () {}
	
	IEnumerator MoveToWork (){
		
		while (settlersCore.hp > 0){
			
			if (moveToWorkplace == true){
				
				// Integer Random.Range excludes its max, so offsets run from -15 to 14 units and
				// the workplace's y is kept.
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
