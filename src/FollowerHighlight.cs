using UnityEngine;

public class FollowerHighlight : MonoBehaviour {

    public GameObject[] allBelievers;
    bool toHighlight;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only sets the global flag; allBelievers and toHighlight are not read here.
    /// </summary>
    public void BeginHighlight()
    {
        GlobalResources.toHighlightFollowers = true;
    }
}
