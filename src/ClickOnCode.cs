using UnityEngine;

public class ClickOnCode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
	public void OnClick()
	{
		// Removes the whole object this is attached to, such as a clicked button.
		Destroy(gameObject);
	}
}
