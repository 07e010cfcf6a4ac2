/*
 * On each left click, casts a ray from the mouse through this object's Camera. If the ray hits a
 * collider tagged targetsTag, the RTS camera follows that transform; any other collider clears the
 * target. Clicks that hit nothing leave the target unchanged.
 */
using UnityEngine;
 
[RequireComponent(typeof(RTS_Cam.RTS_Camera))]
public class TargetSelector : MonoBehaviour
{
    private RTS_Cam.RTS_Camera cam;
    private Camera camera;
    public string targetsTag;
 
    void Start()
    {
        cam = gameObject.GetComponent<RTS_Cam.RTS_Camera>();
        camera = gameObject.GetComponent<Camera>();
    }
 
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.CompareTag(targetsTag))
                {
                    cam.SetTarget(hit.transform);
                }
                else
                {
                    cam.ResetTarget();
                }
            }
        }
    }
}
