/*
 * Wires two UI buttons to tilt the main camera's local x rotation to 45 or 90 degrees, keeping its
 * y and z angles.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class DemoScene : MonoBehaviour {
    public Button btn45;
    public Button btn90;
 
    void Start () {
        Transform camT = Camera.main.transform;
 
        btn45.onClick.AddListener (() => { SetXRotation (camT, 45); });
        btn90.onClick.AddListener (() => { SetXRotation (camT, 90); });
    }
 
    void SetXRotation (Transform t, float angle) {
        t.localEulerAngles = new Vector3 (angle, t.localEulerAngles.y, t.localEulerAngles.z);
    }
}
