/*
 * A coroutine looks at moveToWorkplace every 0.35 seconds until hp drops to zero. Each time the
 * flag is found set, the agent is pointed at a random place beside the workplace and the flag is
 * reset, so each request means one trip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class StoneMasonScript : MonoBehaviour {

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
				
				// Because the int overload of Random.Range leaves out its max, x and z offsets
				// fall between -15 and 14.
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
