/*
 * Sets up one ground texture patch. On creation it registers with the entity manager, gets a
 * random size, loads the four ground texture prefabs and drops the (Clone) suffix from its name.
 * The name then selects which prefab's mesh and material ChangeObjectModel copies. Save and Load
 * store the name together with the transform, so a reload can rebuild the same patch.
 */
using UnityEngine;

public class GroundTextureClassScript : MonoBehaviour
{
    public GameObject mainEntityManager;

    private float groundTextureScale;
    private float groundTextureVertScale;

    public GameObject gText1;
    public GameObject gText2;
    public GameObject gText3;
    public GameObject gText4;

    void Awake()
    {
        // Needs a scene object named EntityManager; otherwise Find returns null and the next line
        // throws.
        mainEntityManager = GameObject.Find("EntityManager");
        mainEntityManager.GetComponent<EntityManagementScript>().AllGroundTextures.Add(GetComponent<groundTextureCode>());
        RandomizeSpawn();
        Init();
        transform.name = transform.name.Replace("(Clone)", "");
    }

    #region preload models
    void Init()
    {
        gText1 = (GameObject)Resources.Load("Scenery/Ground Texturing/groundTexture1");
        gText2 = (GameObject)Resources.Load("Scenery/Ground Texturing/groundTexture2");
        gText3 = (GameObject)Resources.Load("Scenery/Ground Texturing/groundTexture3");
        gText4 = (GameObject)Resources.Load("Scenery/Ground Texturing/groundTexture4");
    }
    #endregion

    void Update()
    {

    }

    void RandomizeSpawn()
    {
        // Width and depth share one random value from 11 to 18, and height is 0.04 to 0.15. For
        // example, 14 and 0.1 give a scale of (14, 0.1, 14). A loaded save overwrites this scale.
        groundTextureScale = Random.Range(11f, 18f);
        groundTextureVertScale = Random.Range(0.04f, 0.15f);
        transform.localScale = new Vector3(groundTextureScale, groundTextureVertScale, groundTextureScale);
    }

    public void ChangeObjectModel()
    {
        // A name matching none of the four cases leaves the current mesh and material unchanged.
        switch (transform.name)
        {
            case "groundTexture1":
                GetComponent<MeshFilter>().sharedMesh = gText1.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<Renderer>().material = gText1.GetComponent<Renderer>().sharedMaterial;
                break;
            case "groundTexture2":
                GetComponent<MeshFilter>().sharedMesh = gText2.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<Renderer>().material = gText2.GetComponent<Renderer>().sharedMaterial;
                break;
            case "groundTexture3":
                GetComponent<MeshFilter>().sharedMesh = gText3.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<Renderer>().material = gText3.GetComponent<Renderer>().sharedMaterial;
                break;
            case "groundTexture4":
                GetComponent<MeshFilter>().sharedMesh = gText4.GetComponent<MeshFilter>().sharedMesh;
                GetComponent<Renderer>().material = gText4.GetComponent<Renderer>().sharedMaterial;
                break;


        }
    }

    public void Save(ES2Writer writer)
    {
        // The fields are written in the order that Load reads them back.
        writer.Write(transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);
    }
    public void Load(ES2Reader reader)
    {
        transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();
    }
}
