/*
 * Sends a well worker to fires listed by the EventManager object's EventManagerScript, ticking
 * every 0.15 seconds while hp is above zero. With no current target it picks a random fire, stops
 * wandering and paths there. Within 10 units it stops, shows a water spray aimed at the fire and
 * takes 1 from fireHp each tick, about 6.7 per second. When the fire object is gone, the spray is
 * hidden and the agent stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WellWorkerScript : MonoBehaviour {

    public GameObject mainEventManager;
	public GameObject workplace;
	public GameObject fireTarget;
	
	public GameObject waterSpray;
	
    public SettlerCore settlersCore;

	public bool moveToWorkplace, moveToFireTarget, arrivedAtWork,toWork, toReturnResource, haveFireTarget, createdWaterSpray;
	public float xOffset, zOffset;
	
    // Use this for initialization
    void Start () {

        settlersCore = this.gameObject.GetComponent<SettlerCore>();
		mainEventManager = GameObject.Find("EventManager");
		
		moveToWorkplace = false;
		toWork = false;
		toReturnResource = false;
		haveFireTarget = false;
        
        StartCoroutine(MoveToFire());
    }
 
    // Update is called once per frame
    void Update () {}
	
	IEnumerator MoveToFire(){
		
		while (settlersCore.hp > 0){
		
			if (mainEventManager.GetComponent<EventManagerScript>().AllFires.Count > 0){
				
				moveToFireTarget = true;
				
			}
		
			if (moveToFireTarget == true && haveFireTarget == false){
				
				settlersCore.toWander = false;
				
				if (mainEventManager.GetComponent<EventManagerScript>().AllFires.Count > 0){
				
					// Integer Random.Range excludes Count, so rand is always a valid index.
					int rand = Random.Range(0, mainEventManager.GetComponent<EventManagerScript>().AllFires.Count);
				
					fireTarget = mainEventManager.GetComponent<EventManagerScript>().AllFires[rand].gameObject;
			
					settlersCore.navMeshSelf.SetDestination(fireTarget.transform.position);
					
					moveToFireTarget = false;
					haveFireTarget = true;
					settlersCore.navMeshSelf.isStopped = false;
				
				}else{
					
					// moveToFireTarget is set again on every tick while fires exist, so it is
					// still true after a target is lost. If the list is then empty, this branch
					// returns the settler to wandering and lets the agent move.
					moveToFireTarget = false;
					settlersCore.toWander = true;
					settlersCore.navMeshSelf.isStopped = false;
					
				}
				
			}
			
			if (haveFireTarget == true){
				
				// Unity reports a destroyed GameObject as null, which is taken here to mean the
				// fire is out.
				if (fireTarget == null){
				
					haveFireTarget = false;
					settlersCore.navMeshSelf.isStopped = true;
					
					if (createdWaterSpray == true){
						
						waterSpray.SetActive(false);
					
					}
					
				}else if (Vector3.Distance(this.transform.position, fireTarget.transform.position) < 10f) {
				
					// The spray is made only once, 2 units above the settler and parented to it.
					// Later arrivals just reactivate it and retarget its HoseSprayCode.
					if (createdWaterSpray == false){
					
						waterSpray = Instantiate(settlersCore.waterSprayAnimation, new Vector3 (this.transform.position.x, this.transform.position.y + 2f, this.transform.position.z), this.transform.rotation);
						waterSpray.transform.parent = this.gameObject.transform;
						
						waterSpray.gameObject.GetComponent<HoseSprayCode>().fireTarget = fireTarget;
						
						createdWaterSpray = true;
						
					}else{
						
						waterSpray.SetActive(true);
						waterSpray.GetComponent<HoseSprayCode>().fireTarget = fireTarget;
							
					}
					
					settlersCore.navMeshSelf.isStopped = true;
					fireTarget.GetComponent<fireControllerScript>().fireHp -= 1;
				
				}else {
					
					// Out of range of a live target, the spray is hidden but the target is kept.
					if (createdWaterSpray == true){
						
						waterSpray.SetActive (false);
						
					}
					
				}
				
			}
			
			yield return new WaitForSeconds(0.15f);
			
		}
		
	}
	
}
