using UnityEngine;

public class mouseTextFollow : MonoBehaviour {

    public float xOffset, yOffset;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // yOffset is subtracted, so a positive value moves the text below the cursor.
        this.transform.position = new Vector3(Input.mousePosition.x + xOffset, Input.mousePosition.y - yOffset, Input.mousePosition.z);
    }
}
