/*
 * Turns a left click on a person or building into a selection. A ray through the cursor finds a
 * collider on the clickable layer, and the object's tag and name choose which component gets its
 * isSelected flag set. GlobalResources.canInteractUI is then cleared, so later clicks are ignored
 * while it stays false.
 */
using UnityEngine;

public class ObjectClickCode : MonoBehaviour
{
	[SerializeField]
	private LayerMask peopleClickableLayer;

	private GameObject clickedObject;

	// Update is called once per frame
	void Update()
	{
		// The ray starts 25 pixels below the cursor, so the hit point sits slightly under the
		// pointer tip.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y - 25f, Input.mousePosition.z));
		Debug.DrawRay(ray.origin, ray.direction * 1000f, Color.red);
		if (Input.GetMouseButtonDown(0))
		{
			if (GlobalResources.canInteractUI)
			{
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 1000f, peopleClickableLayer))
				{
					clickedObject = hit.collider.gameObject;

					if (clickedObject.tag == "Person")
					{
						clickedObject.GetComponent<SettlerCore>().isSelected = true;
						GlobalResources.canInteractUI = false;
						print("Clicked on Person");
					}
					else if (clickedObject.tag == "Building")
					{
						// Name checks are case-sensitive and run in order, so a name containing
						// both home and farm selects the HouseCode.
						if (clickedObject.name.Contains("home"))
						{
							clickedObject.GetComponent<HouseCode>().isSelected = true;
							GlobalResources.canInteractUI = false;
							print("Clicked on" + clickedObject.name);
						}
						else if (clickedObject.name.Contains("lumberyard"))
						{
							clickedObject.GetComponent<LumberyardCode>().isSelected = true;
							GlobalResources.canInteractUI = false;
							print("Clicked on" + clickedObject.name);
						}
						else if (clickedObject.name.Contains("farm"))
						{
							clickedObject.GetComponent<FarmCode>().isSelected = true;
							GlobalResources.canInteractUI = false;
							print("Clicked on" + clickedObject.name);
						}
					}
				}
			}
		}
	}
}
