using UnityEngine;
using UnityEngine.UI;

public class plazaCode : PlazaClassScript {

	public float spawnZOffset;
	// Use this for initialization
	void Start () {
		// Random lift of 0.005 to 0.01 keeps overlapping plazas and roads off one plane.
		spawnZOffset = Random.Range(0.005f, 0.01f);
		transform.position = new Vector3(transform.position.x, transform.position.y + spawnZOffset, transform.position.z);
	}

	// Update is called once per frame
	void Update () {

	}
}
