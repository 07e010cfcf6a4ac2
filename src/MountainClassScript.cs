/*
 * Registers each spawned mountain with the scene's EntityManager, then gives it a random tilt, yaw
 * and uniform scale. It can also swap its mesh and material to the loaded mountain model that
 * matches its object name. Awake strips the clone suffix before RandomizeSpawn, and
 * ChangeObjectModel switches on that same name. Save and Load write and read name, position,
 * rotation and scale in one fixed order, and grass objects that touch the mountain are destroyed.
 */
using UnityEngine;

public class MountainClassScript : MonoBehaviour {
	
	public GameObject mainEntityManager;
	public bool spawnColliding;

	private float mountainScale;
	private float mountainRotation;

	public GameObject mount1;
	public GameObject mount2;
	public GameObject mount3;


	/// <summary>
	/// Needs a scene object named EntityManager that carries EntityManagementScript; otherwise Find
	/// returns null and the next line throws.
	/// </summary>
	void Awake() {
		mainEntityManager = GameObject.Find("EntityManager");
		mainEntityManager.GetComponent<EntityManagementScript>().AllMountains.Add(GetComponent<mountainCode>());

		// Instantiate names copies like "mountain2(Clone)"; stripping the suffix lets the name
		// match the switch cases below.
		this.gameObject.transform.name = this.gameObject.transform.name.Replace("(Clone)", string.Empty);
		
		RandomizeSpawn();
		// Init loads the three models that ChangeObjectModel copies from, so it must run before
		// any call to ChangeObjectModel.
		Init();
	}

	void Init () {
		mount1 = Resources.Load<GameObject> ("Scenery/Mountains/mountain1");
		mount2 = Resources.Load<GameObject> ("Scenery/Mountains/mountain2");
		mount3 = Resources.Load<GameObject> ("Scenery/Mountains/mountain3");
	}

	/// <summary>
	/// Draws scale from 25 to 35 and yaw from -180 to 180, and Rotate adds both to the current
	/// rotation after a -90 tilt on X. A name that matches no case leaves the transform unchanged.
	/// </summary>
	private void RandomizeSpawn() {
		mountainScale = Random.Range(25F, 35F);
		mountainRotation = Random.Range(-180F, 180F);
		switch (this.gameObject.transform.name) {
		case "mountain1":
			transform.Rotate(new Vector3(-90, mountainRotation, 0));
			transform.localScale = new Vector3(mountainScale, mountainScale, mountainScale);
			break;
		case "mountain2":
			transform.Rotate(new Vector3(-90, mountainRotation, 0));
			transform.localScale = new Vector3(mountainScale, mountainScale, mountainScale);
			break;
		case "mountain3":
			transform.Rotate(new Vector3(-90, mountainRotation, 0));
			transform.localScale = new Vector3(mountainScale, mountainScale, mountainScale);
			break;
		}
	}

	/// <summary>
	/// Copies the shared mesh and material from the loaded model named like this object, so a
	/// loaded name picks its model; other names are left as they are.
	/// </summary>
	public void ChangeObjectModel () {
		switch (this.gameObject.transform.name) {
		case "mountain1":
			this.GetComponent<MeshFilter>().sharedMesh = mount1.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = mount1.GetComponent<Renderer>().sharedMaterial;
			break;
		case "mountain2":
			this.GetComponent<MeshFilter>().sharedMesh = mount2.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = mount2.GetComponent<Renderer>().sharedMaterial;
			break;
		case "mountain3":
			this.GetComponent<MeshFilter>().sharedMesh = mount3.GetComponent<MeshFilter>().sharedMesh;
			this.GetComponent<Renderer>().material = mount3.GetComponent<Renderer>().sharedMaterial;
			break;
		}
	}

	public void Save(ES2Writer writer)
	{
		writer.Write(this.gameObject.transform.name);

		writer.Write(this.transform.position);
		writer.Write(this.transform.rotation);
		writer.Write(this.transform.localScale);
	}

	/// <summary>
	/// Reads in the same order that Save writes, so changing one without the other misaligns every
	/// value after it.
	/// </summary>
	public void Load(ES2Reader reader)
	{ 
		this.gameObject.transform.name = reader.Read<string>();

		this.transform.position       = reader.Read<Vector3>();
		this.transform.rotation       = reader.Read<Quaternion>();
		this.transform.localScale 	  = reader.Read<Vector3>();
	}	

	void OnCollisionEnter (Collision col) {
		if (col.gameObject.tag == "Grass"){
			Destroy(col.gameObject);
		}
	}

}
