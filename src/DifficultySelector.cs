using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uses a canvas group script to determine when to start the game 
/// by passing in the approriate difficulty into an always persistent gameobject. 
/// </summary>
/// 
public class DifficultySelector : MonoBehaviour {

  public GameObject persDataManager;
  public int selectionVal;

  // Use this for initialization
  void Start() {
    // do not autoexecute this because we want to be able to select what will happen to start the game
  }

  // Update is called once per frame
  void Update() {

    // returns the persist data object gracefully if it doesnt exist at runtime
    if (persDataManager == null) {
      // Looked up before AssignDifficulty, which writes to it.
      persDataManager = GameObject.Find("PersistentDataManager(Clone)");
    }

    // if we are on this canvas, then we select a difficulty
    if (GetComponentInParent<CanvasGroup>().alpha == 1) {
      // Called every frame while the canvas is fully visible, so the stored difficulty keeps
      // following the dropdown until the canvas fades out.
      AssignDifficulty();
    }
  }

  // pass in selected difficulties to a gameobject that moves between scenes.
  public void AssignDifficulty() {
    selectionVal = GetComponent<Dropdown>().value;

    // Dropdown indices 0 to 3 map to the four difficulties; any other index leaves the stored
    // difficulty unchanged.
    switch (selectionVal) {

      case (0):
        persDataManager.GetComponent<PersistentDataScript>().gameDifficulty = "Easy";
        break;
      case (1):
        persDataManager.GetComponent<PersistentDataScript>().gameDifficulty = "Medium";
        break;
      case (2):
        persDataManager.GetComponent<PersistentDataScript>().gameDifficulty = "Hard";
        break;
      case (3):
        persDataManager.GetComponent<PersistentDataScript>().gameDifficulty = "Very Hard";
        break;
    }
  }
}
