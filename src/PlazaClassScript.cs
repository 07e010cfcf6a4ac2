/*
 * Registers a plaza's plazaCode component with the EntityManager on wake and trims the clone
 * suffix from its name. ChangeObjectModel can copy mesh, collider convexity, nav obstacle box and
 * materials from the mainPlaza prefab. Save and Load keep only the name and transform, in matching
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlazaClassScript : MonoBehaviour
{
    public GameObject mainEntityManager;
    public GameObject mainPlaza;

    void Awake()
    {
        mainEntityManager = GameObject.Find("EntityManager");

        // Registers the sibling plazaCode component in the manager's AllPlazas list.
        mainEntityManager.GetComponent<EntityManagementScript>().AllPlazas.Add(GetComponent<plazaCode>());

        // Leaves "mainPlaza", which the switch in ChangeObjectModel matches.
        transform.name = transform.name.Replace("(Clone)", "");

        Init();
    }

    void Init()
    {
        mainPlaza = Resources.Load("Buildings/Infrastructure/Plazas/mainPlaza") as GameObject;
    }

    void OnMouseDown()
    {

    }

    public void ChangeObjectModel()
    {
        switch (transform.name)
        {

            case "mainPlaza":
                GetComponent<MeshFilter>().sharedMesh = mainPlaza.GetComponent<MeshFilter>().sharedMesh;
                // Copies only the convex flag; the collider's mesh stays as it is.
                GetComponent<MeshCollider>().convex = mainPlaza.GetComponent<MeshCollider>().convex;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().center = mainPlaza.GetComponent<UnityEngine.AI.NavMeshObstacle>().center;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().size = mainPlaza.GetComponent<UnityEngine.AI.NavMeshObstacle>().size;
                GetComponent<Renderer>().materials = mainPlaza.GetComponent<Renderer>().sharedMaterials;
                break;
        }
    }
    public void Save(ES2Writer writer)
    {
        writer.Write(transform.name);
        writer.Write(transform.position);
        writer.Write(transform.rotation);
        writer.Write(transform.localScale);
    }

    /// <summary>
    /// Reads the four values in the order Save wrote them.
    /// </summary>
    public void Load(ES2Reader reader)
    {
        transform.name = reader.Read<string>();
        transform.position = reader.Read<Vector3>();
        transform.rotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();
    }
}
