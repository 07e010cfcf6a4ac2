/*
 * Moves a settler to random nearby NavMesh points while SettlerCore.toWander is set, checking
 * every 0.3 to 0.4 seconds. If the settler has a home and has strayed past wanderLimitFromCore
 * from it, it is sent home. While it heads home, checks slow to every 2 seconds until it is back
 * in range. RandomWanderTarget supplies points by sampling the NavMesh near a random spot.
 */
using UnityEngine;
using UnityEngine.AI;

public class WanderCode : MonoBehaviour {

	NavMeshAgent navMeshSelf;
	float wanderRange = 7f;
	float initialCheckRate;
	float currentCheckRate;
	float nextCheck;
	
	Transform myTransform;

	NavMeshHit navHit;
	
	Vector3 wanderTarget;
	SettlerCore mySettlerCoreScript;
	
	GameObject settlerHome;
	
	public float wanderLimitFromCore;
	
	// Use this for initialization
	void OnEnable () {

		mySettlerCoreScript = GetComponent<SettlerCore>();
		settlerHome = mySettlerCoreScript.myHome;
		
		SetInitialReferences();

	}

	void Update () {

		//Check if it's time to pick a new place to wander towards
		if(Time.time > nextCheck){
			nextCheck = Time.time + currentCheckRate;
			CheckIfIShouldWander();
		}
	}

	void SetInitialReferences () {
		if(GetComponent<NavMeshAgent>() != null)
			navMeshSelf = GetComponent<NavMeshAgent>();
		initialCheckRate = UnityEngine.Random.Range(0.3f,0.4f);
		currentCheckRate = initialCheckRate;
		myTransform = transform;		
	}
	
	void CheckIfIShouldWander(){
		
		if (mySettlerCoreScript.toWander == true && navMeshSelf.isActiveAndEnabled){
			
			// Home is re-read on each check, so a home assigned after OnEnable is still honoured.
			mySettlerCoreScript = GetComponent<SettlerCore>();
			settlerHome = mySettlerCoreScript.myHome;
				
			if (settlerHome != null){
				
				// With wanderLimitFromCore left at 0, any distance from home counts as too far, so
				// the settler keeps heading home.
				if (wanderLimitFromCore < Vector3.Distance(transform.position, settlerHome.transform.position)){
					
					navMeshSelf.SetDestination(settlerHome.transform.position);
					
					currentCheckRate = 2f;
					
				}else{
					
					//find new target
					if (RandomWanderTarget(myTransform.position, wanderRange, out wanderTarget)) {
					
						navMeshSelf.SetDestination(wanderTarget);
						currentCheckRate  = initialCheckRate;
					}
					
				}
				
			}else{
				
				//find new target
				if (RandomWanderTarget(myTransform.position, wanderRange, out wanderTarget)) {
				
					navMeshSelf.SetDestination(wanderTarget);
					currentCheckRate  = initialCheckRate;
				}
			}
		}
	}
	
	bool RandomWanderTarget (Vector3 center, float range, out Vector3 result) {
		// A point within wanderRange (7 units) in any direction is snapped to the nearest NavMesh
		// position within 1 unit. On failure the caller keeps its current destination and check
		// interval.
		Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
		if(NavMesh.SamplePosition(randomPoint, out navHit, 1.0f, NavMesh.AllAreas)) {
			result = navHit.position;
			return true;
		} else {
			result = center;
			return false;
		}
	}
	
	void DisableThis(){
		this.enabled = false;
	}
	
}
