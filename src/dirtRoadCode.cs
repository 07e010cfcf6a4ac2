/*
 * Lifts the road by a random 0.005 to 0.01 units on y at start, then checks hp every 0.2 seconds
 * and starts DemolishBuilding once, when hp reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class dirtRoadCode : DirtRoadClassScript {

	public float spawnZOffset;
	// Use this for initialization
	void Start () {
		spawnZOffset = Random.Range(0.005f, 0.01f);
		transform.position = new Vector3(transform.position.x, transform.position.y + spawnZOffset, transform.position.z);
		StartCoroutine(CheckForDestruction());
	}

	// Update is called once per frame
	void Update () {

	}

	IEnumerator CheckForDestruction(){
		while(hp > -100000){
			if(hp <= 0){
				StartCoroutine(DemolishBuilding());
				yield break;
			}
			yield return new WaitForSeconds(.2f);
		}
	}
}
