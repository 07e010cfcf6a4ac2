/*
 * Registers each spawned ore deposit with the EntityManager, then randomizes its uniform scale and
 * world-Z rotation and derives the stored amount from that scale. ChangeObjectModel picks one of
 * two loaded ore models by object name. Save and Load keep name, position, rotation and stored
 * amount in one order, and touching a mountain unregisters and destroys the deposit.
 */
using UnityEngine;
using System.Collections.Generic;

public class OreClassScript : MonoBehaviour {
	
	public GameObject mainEntityManager;

	public string entityTypeID;
	public int numID;
	public string UID;

	public float oreScale;
	public float oreRotation;

	public float oreStored;
	public bool spawnColliding;

	public GameObject ore1;
	public GameObject ore2;


	void Awake() {
		mainEntityManager = GameObject.Find("EntityManager");
		mainEntityManager.GetComponent<EntityManagementScript>().AllOre.Add(GetComponent<oreCode>());

		// Removing the clone suffix lets the name match the "ore1" and "ore2" cases in
		// ChangeObjectModel.
		this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", string.Empty);
		
		RandomizeScale();
		// Must follow RandomizeScale, which sets oreScale; for example a scale of 2.5 gives 1000,
		// and the 1.9 to 3.3 range gives 760 to 1320.
		oreStored = oreScale * 400;
		RandomizeRotation();
		Init();
	}

	void Init () {
		ore1 = Resources.Load<GameObject> ("Scenery/Ore/ore1");
		ore2 = Resources.Load<GameObject> ("Scenery/Ore/ore2");
	}

	public void RandomizeScale() {
		oreScale = Random.Range(1.9F, 3.3F);
		transform.localScale = new Vector3(oreScale, oreScale, oreScale);
	}

	public void RandomizeRotation() {
		oreRotation = Random.Range(0F, 360F);
		transform.Rotate(0, 0, oreRotation, Space.World);
	}

	public void ChangeObjectModel () {
		switch (this.gameObject.transform.name) {
		case "ore1":
			this.GetComponent<MeshFilter>().sharedMesh = ore1.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = ore1.GetComponent<Renderer>().sharedMaterial;
			break;
		case "ore2":
			this.GetComponent<MeshFilter>().sharedMesh = ore2.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = ore2.GetComponent<Renderer>().sharedMaterial;
			break;
		}
	}

	public void Save(ES2Writer writer)
	{
		writer.Write(this.gameObject.transform.name);

		writer.Write(this.transform.position);
		writer.Write(this.transform.rotation);
		writer.Write(this.oreStored);
	}

	/// <summary>
	/// Reads in the same order that Save writes, so changing one without the other misaligns every
	/// later value.
	/// </summary>
	public void Load(ES2Reader reader)
	{ 
		this.gameObject.transform.name = reader.Read<string>();

		this.transform.position       = reader.Read<Vector3>();
		this.transform.rotation       = reader.Read<Quaternion>();
		this.oreStored 				  = reader.Read<float>();
	}

	void OnCollisionEnter (Collision col) {
		if (col.gameObject.tag == "Mountain"){
			// Removing itself from AllOre before Destroy keeps the manager's list from holding a
			// destroyed object.
			mainEntityManager.GetComponent<EntityManagementScript>().AllOre.Remove(GetComponent<oreCode>());
			Destroy(this.gameObject);
		}
	}

}
