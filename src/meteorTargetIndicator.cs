using UnityEngine;

/// <summary>
/// Follows the cursor on the ground plane and drops a meteor on left-click release, unless the
/// cursor is past the map edges.
/// </summary>
public class meteorTargetIndicator : MonoBehaviour {

    private Camera mainCamera;
    public GameObject[] hideableUI;

    private bool canPlace;

    public GameObject meteorToSpawn;

    //to detect if cursor is on map edges
    private float spawnWidth;
    private float spawnHeight;
    private float spawnEdgeOffset;


    // Use this for initialization
    void Start()
    {
        canPlace = true;

        mainCamera = FindObjectOfType<Camera>();

        gameObject.GetComponent<SpriteRenderer>().color = Color.red;

        //dealing with map boundaries in order to check if the cursor is beyond them
        spawnEdgeOffset = 0.78f;

        // panLimit.x bounds x and panLimit.y bounds z; with an offset of 0.78 a pan limit of 100
        // allows placement within plus or minus 78.
        spawnHeight = mainCamera.gameObject.GetComponent<CamController>().panLimit.y * spawnEdgeOffset;
        spawnWidth = mainCamera.gameObject.GetComponent<CamController>().panLimit.x * spawnEdgeOffset;

        // Hidden while aiming; made visible again only when a meteor is placed.
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Get the ray from the cam and out a vector
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

        //Vector out the indicator to the mouse position
        Plane levelPlane = new Plane(Vector3.up, Vector3.zero);
        float enter;

        //if the 3d plane raycasts
        if (levelPlane.Raycast(ray, out enter))
        {
            Vector3 hitPoint = ray.GetPoint(enter);
            // The indicator keeps its own height and takes only x and z from the hit on the y = 0
            // plane.
            transform.position = new Vector3(hitPoint.x, transform.position.y, hitPoint.z);
        }

        // The edges are checked every frame: canPlace is set false only by mapEdgeCheck, past an
        // edge.
        canPlace = true;
        mapEdgeCheck();
        if (Input.GetMouseButtonUp(0) && canPlace == true)
        {
            for (int i = 0; i < hideableUI.Length; i++)
            {
            }

            Cursor.visible = true;

            // The meteor spawns 200 units above the aimed point, rotated -90 on x.
            Instantiate(meteorToSpawn, new Vector3(transform.position.x, 200f, transform.position.z), Quaternion.Euler(-90, 0, 0));

            // The indicator lasts for one placement and is removed once the meteor exists.
            Destroy(gameObject);
        }

        else
        {
            for (int i = 0; i < hideableUI.Length; i++)
            {
            }
        }
    }

    void OnCollisionStay(Collision col)
    {
    }
    //the edges are checked in Update; a collision exit only tints the marker
    void OnCollisionExit(Collision col)
    {
        gameObject.GetComponent<SpriteRenderer>().color = Color.red;
    }
    //to deal with placing stuff beyond map borders
    void mapEdgeCheck()
    {
        // Any one of the four bounds being exceeded is enough to block placement and turn the
        // marker black.
        if (transform.position.x > spawnWidth)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.black;

            canPlace = false;
        }
        if (transform.position.x < -spawnWidth)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.black;

            canPlace = false;
        }
        if (transform.position.z > spawnHeight)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.black;

            canPlace = false;
        }
        if (transform.position.z < -spawnHeight)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.black;

            canPlace = false;
        }
    }
}
