using UnityEngine;

public class HoseSprayCode : MonoBehaviour {

    public GameObject parentObject;
    public GameObject fireTarget;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (fireTarget != null)
        {
            // Keeps the spray aimed at the fire each frame while a target is set.
            transform.LookAt(fireTarget.transform.position);
        }
        
	}
}
