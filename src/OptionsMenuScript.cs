using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuScript : MonoBehaviour {

    public float mainGameVolume;
    public GameObject mainVolumeSlider;

    // Use this for initialization
    void Start () {
        mainVolumeSlider = GameObject.Find("mainVolumeSlider");
        // With no volume saved yet the game plays at 0.7 (MainMenuController), so the slider shows that.
        mainGameVolume = PlayerPrefs.GetFloat("Main Game Volume", 0.7f);
        mainVolumeSlider.GetComponent<Slider>().value = mainGameVolume;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Reads the slider, applies it to AudioListener.volume and stores it in PlayerPrefs.
    /// </summary>
    public void ApplySettings()
    {
        mainGameVolume = mainVolumeSlider.GetComponent<Slider>().value;
        AudioListener.volume = mainGameVolume;
        PlayerPrefs.SetFloat("Main Game Volume", mainGameVolume);
    }
}
