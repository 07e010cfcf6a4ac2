using UnityEngine;

public class GodPowerController : MonoBehaviour  {

  // labels that an external object can use to trigger logic in another object
  // in lieu of coupling an object.
  public static bool hasMeteorSelected;
  public static bool MeteorSummoned;
  public static bool hasRainSelected;
  public static bool rainSummoned;
  public static bool hasSmiteSelected;

  // used for creating targets for powers.
  public GameObject meteorTarget;
  public GameObject rainTarget;
	
	// Use this for initialization
	void Start () {

  }
	
	// Update is called once per frame
	void Update () {
  }

  /// <summary>
  /// Assigns a variable that can ininitate the creation of a meteor target,
  /// its too expensive to create this on startup and not always needed.
  /// </summary>
  public void CreateMeteor() {

    // Using >= lets exactly 2000 willpower cast, leaving 0; below that, nothing is charged or
    // spawned.
    if (GlobalResources.globalWillpower >= 2000) {
      GlobalResources.globalWillpower -= 2000;
      hasMeteorSelected = true;

      // ground a meteor, create a blueprint
      // for the player to see where the meteor will fall.
      Instantiate(meteorTarget, new Vector3(transform.position.x, 1f, transform.position.z), Quaternion.identity);
    }
  }

  /// <summary>
  /// Assigns a variable that can ininitate the creation of a rain target,
  /// its too expensive to create this on startup and not always needed.
  /// </summary>
  public void CreateRain() {
  
    // Rain costs 800 willpower, charged on the same terms as the meteor.
    if (GlobalResources.globalWillpower >= 800) {
      GlobalResources.globalWillpower -= 800;
      hasRainSelected = true;

      // ground the rain, create a blueprint
      // for the player to see where the rain will fall.
      Instantiate(rainTarget, new Vector3(transform.position.x, 1f, transform.position.z), Quaternion.identity);
    }

  }
}
