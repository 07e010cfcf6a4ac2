/*
 * Registers each spawned tree with the EntityManager, then enlarges its prefab scale by a random
 * factor and makes it uniform, and sets a random world-Z rotation. It derives the stored wood
 * amount from the final scale. ChangeObjectModel picks one of four loaded pine models by object
 * name. Save and Load keep name, position, rotation and stored wood in one order, and touching a
 * mountain unregisters and destroys the tree.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeClassScript : MonoBehaviour {
	
	public GameObject mainEntityManager;

	public float treeScale;
	public float treeRotation;
	public float woodStored;
	public bool spawnColliding;

	public GameObject tree1;
	public GameObject tree2;
	public GameObject tree3;
	public GameObject tree4;


	void Awake() {
		mainEntityManager = GameObject.Find("EntityManager");
		mainEntityManager.GetComponent<EntityManagementScript>().AllTrees.Add(GetComponent<treeCode>());

		// Removing the clone suffix lets the name match the "trees1" to "trees4" cases in
		// ChangeObjectModel.
		this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", string.Empty);
		
		RandomizeScale();
		// Random.Range with ints excludes the upper bound, so the multiplier is 280 to 349; with
		// treeScale 1.2 and 300 this gives 360. It reads treeScale, so RandomizeScale has to run
		// first.
		woodStored = treeScale * Random.Range(280, 350);
		RandomizeRotation();
		Init();
	}

	void Init () {
		tree1 = Resources.Load<GameObject> ("Scenery/Vegetation/Pine/trees1");
		tree2 = Resources.Load<GameObject> ("Scenery/Vegetation/Pine/trees2");
		tree3 = Resources.Load<GameObject> ("Scenery/Vegetation/Pine/trees3");
		tree4 = Resources.Load<GameObject> ("Scenery/Vegetation/Pine/trees4");
	}

	/// <summary>
	/// Multiplies the current x scale by 1 to 1.3 and sets all three axes to that result, since
	/// adding s minus each axis leaves s; a prefab scale of (1, 1, 2) with a factor of 1.2 becomes
	/// (1.2, 1.2, 1.2).
	/// </summary>
	public void RandomizeScale() {
		float scaleReal = Random.Range(1F, 1.3F);
		treeScale = scaleReal *  transform.localScale.x;
		transform.localScale += new Vector3(treeScale - transform.localScale.x, 
											treeScale - this.transform.localScale.y,
											treeScale - this.transform.localScale.z);
	}

	/// <summary>
	/// Turns the tree by 0 to 360 degrees about the world Z axis, adding to its existing rotation.
	/// </summary>
	public void RandomizeRotation() {
		treeRotation = Random.Range(0F, 360F);
		transform.Rotate(0, 0, treeRotation, Space.World);
	}

	public void ChangeObjectModel () {
		switch (this.gameObject.transform.name) {
		case "trees1":
			this.GetComponent<MeshFilter>().sharedMesh = tree1.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = tree1.GetComponent<Renderer>().sharedMaterial;
			break;
		case "trees2":
			this.GetComponent<MeshFilter>().sharedMesh = tree2.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = tree2.GetComponent<Renderer>().sharedMaterial;
			break;
		case "trees3":
			this.GetComponent<MeshFilter>().sharedMesh = tree3.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = tree3.GetComponent<Renderer>().sharedMaterial;
			break;
		case "trees4":
			this.GetComponent<MeshFilter>().sharedMesh = tree4.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = tree4.GetComponent<Renderer>().sharedMaterial;
			break;
		}
	}

	public void Save(ES2Writer writer)
	{
		writer.Write(this.gameObject.transform.name);

		writer.Write(this.transform.position);
		writer.Write(this.transform.rotation);
		writer.Write(this.woodStored);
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
		this.woodStored 			  = reader.Read<float>();
	}

	void OnCollisionEnter (Collision col) {
		if (col.gameObject.tag == "Mountain"){
			// Removing itself from AllTrees before Destroy keeps the manager's list from holding a
			// destroyed tree.
			mainEntityManager.GetComponent<EntityManagementScript>().AllTrees.Remove(GetComponent<treeCode>());
			Destroy(this.gameObject);
		}
	}

}
