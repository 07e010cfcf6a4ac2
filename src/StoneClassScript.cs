/*
 * Registers each spawned stone with the EntityManager, then enlarges its prefab scale by a random
 * factor and makes it uniform, and sets a random world-Z rotation. It derives the stored amount
 * from the final scale. ChangeObjectModel picks one of four loaded stone models by object name.
 * Save and Load keep name, position, rotation and stored amount in one order, and touching a
 * mountain unregisters and destroys the stone.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneClassScript : MonoBehaviour {
	
	public GameObject mainEntityManager;

	public float stoneScale;
	public float stoneRotation;
	public float stoneStored;
	public bool spawnColliding;

	public GameObject stone1;
	public GameObject stone2;
	public GameObject stone3;
	public GameObject stone4;


	void Awake() {
		mainEntityManager = GameObject.Find("EntityManager");
		mainEntityManager.GetComponent<EntityManagementScript>().AllStone.Add(GetComponent<stoneCode>());

		// Removing the clone suffix lets the name match the "stone1" to "stone4" cases in
		// ChangeObjectModel.
		this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", string.Empty);
		
		RandomizeScale();
		// Random.Range with ints excludes the upper bound, so the multiplier is 600 to 749; with
		// stoneScale 2.2 and 700 this gives 1540. It reads stoneScale, so RandomizeScale has to
		// run first.
		stoneStored = stoneScale * Random.Range(600, 750);
		RandomizeRotation();
		Init();
	}

	void Init () {
		stone1 = Resources.Load<GameObject> ("Scenery/Stone/stone1");
		stone2 = Resources.Load<GameObject> ("Scenery/Stone/stone2");
		stone3 = Resources.Load<GameObject> ("Scenery/Stone/stone3");
		stone4 = Resources.Load<GameObject> ("Scenery/Stone/stone4");
	}

	/// <summary>
	/// Multiplies the current x scale by 1 to 1.3 and sets all three axes to that result, since
	/// adding s minus each axis leaves s; a prefab scale of (2, 3, 4) with a factor of 1.1 becomes
	/// (2.2, 2.2, 2.2).
	/// </summary>
	public void RandomizeScale() {
		float scaleReal = Random.Range(1F, 1.3F);
		stoneScale = scaleReal *  transform.localScale.x;
		transform.localScale += new Vector3(stoneScale - transform.localScale.x, 
											stoneScale - this.transform.localScale.y,
											stoneScale - this.transform.localScale.z);
	}

	/// <summary>
	/// Turns the stone by 0 to 360 degrees about the world Z axis, adding to its existing rotation.
	/// </summary>
	public void RandomizeRotation() {
		stoneRotation = Random.Range(0F, 360F);
		transform.Rotate(0, 0, stoneRotation, Space.World);
	}

	public void ChangeObjectModel () {
		switch (this.gameObject.transform.name) {
		case "stone1":
			this.GetComponent<MeshFilter>().sharedMesh = stone1.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = stone1.GetComponent<Renderer>().sharedMaterial;
			break;
		case "stone2":
			this.GetComponent<MeshFilter>().sharedMesh = stone2.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = stone2.GetComponent<Renderer>().sharedMaterial;
			break;
		case "stone3":
			this.GetComponent<MeshFilter>().sharedMesh = stone3.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = stone3.GetComponent<Renderer>().sharedMaterial;
			break;
		case "stone4":
			this.GetComponent<MeshFilter>().sharedMesh = stone4.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = stone4.GetComponent<Renderer>().sharedMaterial;
			break;
		}
	}

	public void Save(ES2Writer writer)
	{
		writer.Write(this.gameObject.transform.name);

		writer.Write(this.transform.position);
		writer.Write(this.transform.rotation);
		writer.Write(this.stoneStored);
	}

	/// <summary>
	/// Reads in the same order that Save writes; the scale is not saved and stays whatever Awake
	/// produced.
	/// </summary>
	public void Load(ES2Reader reader)
	{ 
		this.gameObject.transform.name = reader.Read<string>();

		this.transform.position       = reader.Read<Vector3>();
		this.transform.rotation       = reader.Read<Quaternion>();
		this.stoneStored 			  = reader.Read<float>();
	}

	void OnCollisionEnter (Collision col) {
		if (col.gameObject.tag == "Mountain"){
			// Removing itself from AllStone before Destroy keeps the manager's list from holding a
			// destroyed stone.
			mainEntityManager.GetComponent<EntityManagementScript>().AllStone.Remove(GetComponent<stoneCode>());
			Destroy(this.gameObject);
		}
	}

}
