/*
 * Moves the priest near its workplace and reports arrival. MoveToWork polls every 0.05 seconds
 * while hp is above zero. When moveToWorkplace is set and no trip is under way, it sets the
 * destination, marks movingToWorkplace and starts CheckDistanceToWork. That checker sets
 * arrivedAtWork once the settler is close enough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PriestScript : MonoBehaviour {

    public GameObject workplace;
    public SettlerCore settlersCore;
	
	public bool moveToWorkplace,movingToWorkplace,arrivedAtWork, toWork, toReturnResource;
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
			
			if (moveToWorkplace == true && movingToWorkplace == false){
				
				// Integer offsets from -5 to 4 keep the priest within a few units of the
				// workplace.
				xOffset = Random.Range(-5,5);
				zOffset = Random.Range(-5,5);
				
				settlersCore.navMeshSelf.SetDestination(new Vector3(workplace.transform.position.x + xOffset, 
																	workplace.transform.position.y, 
																	workplace.transform.position.z + zOffset));
																	
				moveToWorkplace = false;
				movingToWorkplace = true;
				
				// Each trip starts an arrival checker, which ends on arrival.
				StartCoroutine (CheckDistanceToWork());
				
			}
			
			yield return new WaitForSeconds(0.05f);
			
		} 
		
	}
	
	IEnumerator CheckDistanceToWork (){
		
		while (settlersCore.hp > 0){
			
			// Arrival means being within 8 units of the agent's current destination, tested every
			// 0.2 seconds. A moveToWorkplace set during the trip was ignored by MoveToWork and is
			// cleared here. Clearing movingToWorkplace lets the next request through.
			if (Vector3.Distance(this.transform.position, settlersCore.navMeshSelf.destination) < 8f && movingToWorkplace == true){
				
				arrivedAtWork = true;
				moveToWorkplace = false;
				movingToWorkplace = false;
				yield break;
			}
			
			yield return new WaitForSeconds(0.2f);
			
		}
			
	}
}
