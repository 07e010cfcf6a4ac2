using UnityEngine;

public class ObjectSelection : MonoBehaviour
{
	private GameObject selectedSettler;
	public LayerMask layersToIgnore;
		// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		// Holding the button keeps selecting whatever person is under the cursor every frame.
		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		Plane xzPlane = new Plane(Vector3.up, Vector3.zero);
		float rayDistance;
		if (xzPlane.Raycast(mouseRay, out rayDistance))
		{
			Vector3 intersectionPoint = mouseRay.GetPoint(rayDistance);
			Debug.DrawLine(mouseRay.origin, intersectionPoint, Color.red);
		}

		// The inverted mask makes the listed layers the ones the ray skips.
		if (Physics.Raycast(mouseRay, out hit, 1000f, ~layersToIgnore))
		{
			// Logs the name of a hit person; nothing else carries a SettlerCore.
			if (hit.collider.gameObject.tag == "Person") print(hit.collider.gameObject.GetComponent<SettlerCore>().settlerName);
			if (Input.GetMouseButton(0))
			{
				if (hit.collider.gameObject.tag == "Person")
				{
					selectedSettler = hit.collider.gameObject;
					selectedSettler.GetComponent<SettlerCore>().isSelected = true;
				}
			}
		}
	}
}
