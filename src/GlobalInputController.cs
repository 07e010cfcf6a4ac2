using UnityEngine;

public class GlobalInputController : MonoBehaviour {

  public static KeyCode rotateBuildClockwise;
  public static KeyCode rotateBuildCounterClockwise;

  // Use this for initialization
  void Start() {

    // Static keys are set only in Start, so any reader must run after this or it sees the KeyCode
    // default.
    rotateBuildClockwise = KeyCode.E;
    rotateBuildCounterClockwise = KeyCode.Q;
    
  }

  // Update is called once per frame
  void Update() {

  }
}
