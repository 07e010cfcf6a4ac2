using UnityEngine;

/// <summary>
/// Same placement flow as the meteor indicator, but spawns rain at height 30 and starts cyan.
/// </summary>
public class rainTargetIndicator : MonoBehaviour
{

    private Camera mainCamera;
    public GameObject[] hideableUI;

    private bool canPlace;

    public GameObject rainToSpawn;

    //to detect if cursor is on map edges
    private float spawnWidth;
    private float spawnHeight;
    private float spawnEdgeOffset;


    // Use this for initialization
    void Start()
    {
        canPlace = true;

        mainCamera = FindObjectOfType<Camera>();

        gameObject.GetComponent<SpriteRenderer>().color = Color.cyan;

        //dealing with map boundaries in order to check if the cursor is beyond them
        spawnEdgeOffset = 0.78f;

        // As in the meteor indicator, panLimit.x bounds x and panLimit.y bounds z, both scaled by
        // 0.78.
        spawnHeight = mainCamera.gameObject.GetComponent<CamController>().panLimit.y * spawnEdgeOffset;
        spawnWidth = mainCamera.gameObject.GetComponent<CamController>().panLimit.x * spawnEdgeOffset;

        //to make the terrain markers point upwards
        transform.Rotate(90, 0, 0);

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
            // Only x and z follow the cursor; the marker's own height is kept.
            transform.position = new Vector3(hitPoint.x, transform.position.y, hitPoint.z);
        }

        //rain indcatortoggle
        // As in the meteor indicator, the edges are checked every frame.
        canPlace = true;
        mapEdgeCheck();
        if (Input.GetMouseButtonUp(0) && canPlace == true)
        {
            for (int i = 0; i < hideableUI.Length; i++)
            {
            }

            Cursor.visible = true;

            // Height 30 matches the 30-unit downward offset used by rainEffectCode's detection
            // sphere.
            Instantiate(rainToSpawn, new Vector3(transform.position.x, 30, transform.position.z), Quaternion.Euler(-90, 0, 0));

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
    //used for rain
    void OnCollisionExit(Collision col)
    {
        // After the first collision exit the marker turns red instead of its starting cyan.
        gameObject.GetComponent<SpriteRenderer>().color = Color.red;
    }

    //to deal with placing stuff beyond map borders
    void mapEdgeCheck()
    {
        // Crossing any one bound blocks placement and turns the marker black.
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
