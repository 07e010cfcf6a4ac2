/*
 * Every 1 to 3 seconds, at an interval drawn once per enable, reads the SettlerCore's toTalk flag.
 * While toTalk is set, wandering is turned off and a chat icon is shown above the settler. The
 * settler then picks a random Person-tagged object, and one of the pair may take the other's
 * whichGod. When toTalk clears, the icon is hidden but not destroyed. Two flags track whether the
 * icon exists and whether it is shown.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class ChattingCode : MonoBehaviour {

	NavMeshAgent navMeshSelf;
	
	float initialCheckRate;
	float currentCheckRate;
	float nextCheck;
	
	Transform myTransform;

	SettlerCore mySettlerCoreScript;

	public GameObject chatIcon;
	bool createdChatIcon;
	bool chatIconVisible;
	
	// Use this for initialization
	void OnEnable () {

		// The SettlerCore is fetched before SetInitialReferences and is read on every check, so it
		// must be on the same object.
		mySettlerCoreScript = GetComponent<SettlerCore>();
		SetInitialReferences();

	}

	void Update () {

		if(Time.time > nextCheck){
			// nextCheck starts at zero, so the first check runs on the first frame after Time.time
			// passes zero; later checks come every currentCheckRate seconds.
			nextCheck = Time.time + currentCheckRate;
			CheckIfIShouldChat();
		}
	}

	void SetInitialReferences () {
		if(GetComponent<NavMeshAgent>() != null)
			navMeshSelf = GetComponent<NavMeshAgent>();
		initialCheckRate = UnityEngine.Random.Range(1f,3f);
		currentCheckRate = initialCheckRate;
		myTransform = transform;	
	
		createdChatIcon = false;
		chatIconVisible = false;
	
	}
	
	void CheckIfIShouldChat(){
		
		if (mySettlerCoreScript.toTalk == true){
			
			mySettlerCoreScript.toWander = false;
			
			if (createdChatIcon == false){
					
				createdChatIcon = true;
				chatIconVisible = true;
				// From here on chatIcon holds the spawned instance, not the prefab. It sits 5
				// units above the settler and is parented to it, and later visits only toggle its
				// SpriteRenderer.
				chatIcon = Instantiate(chatIcon, new Vector3(this.gameObject.transform.position.x, 
												this.gameObject.transform.position.y + 5f, 
												this.gameObject.transform.position.z), 
												this.gameObject.transform.rotation);
								
				chatIcon.transform.parent = this.gameObject.transform;
			}else if (createdChatIcon == true && chatIconVisible == false){
					
				SpriteRenderer rend = chatIcon.GetComponent<SpriteRenderer>();
				rend.enabled = true;
				chatIconVisible = true;
					
			}
			
				GameObject [] allPeople = GameObject.FindGameObjectsWithTag("Person");
					
				GameObject randomTarget = allPeople [UnityEngine.Random.Range(0,allPeople.Length)];
			
				// Only about 0.19 of this 0.98-wide range lies above 0.8, so roughly one check in
				// five compares faith.
				float chance = UnityEngine.Random.Range(0.01f,0.99f);
				
				if (chance > 0.8f){
					
					SettlerCore targetCore = randomTarget.GetComponent<SettlerCore>();
					
					if (targetCore.faith > mySettlerCoreScript.faith){
					
						// Integer Random.Range excludes 10, so rand > 7 means 8 or 9 (2 in 10) and
						// rand > 8 below means only 9 (1 in 10); equal faith skips both.
						int rand = UnityEngine.Random.Range(0,10);
						
						if (rand > 7){
							
							mySettlerCoreScript.whichGod = targetCore.whichGod;
							
						}
						
					}
					
					if (targetCore.faith < mySettlerCoreScript.faith){
					
						int rand = UnityEngine.Random.Range(0,10);
						
						if (rand > 8){
						
							targetCore.whichGod = mySettlerCoreScript.whichGod;
							
						}
						
					}
					
				}
					
		}else{
			
			if (createdChatIcon == true && chatIconVisible == true){

					
				SpriteRenderer rend = chatIcon.GetComponent<SpriteRenderer>();
				rend.enabled = false;
				chatIconVisible = false;
				
			}
			
		}
		
	}
	
	void DisableThis(){
		this.enabled = false;
	}
	
}
