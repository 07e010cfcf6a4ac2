using UnityEngine;

/// <summary>
/// The main scene's sound effects: each method plays its own clip once through the AudioSource on
/// the inGameSoundController object. Clips and source are set in the inspector.
/// </summary>
public class inGameSoundControllerScript : MonoBehaviour {

    // Audio Source
    public AudioSource source;

    // Sound Effect Clips
    public AudioClip menuOpenClip1;
    public AudioClip buildingPoofClip;
    public AudioClip warningNotificationClip;
    public AudioClip demolishClip;
    public AudioClip jobsOpenedClip;
    public AudioClip jobsClosedClip;
    public AudioClip saleClip;

    // The pause menu opens
    public void MenuOpenSoundEffect1()
    {
        source.PlayOneShot(menuOpenClip1);
    }

    // A building is placed
    public void BuildingPoofSoundEffect()
    {
        source.PlayOneShot(buildingPoofClip);
    }

    // A fire or locust swarm starts
    public void warningNotificationEffect()
    {
        source.PlayOneShot(warningNotificationClip);
    }

    // A building is demolished
    public void DemolishSoundEffect()
    {
        source.PlayOneShot(demolishClip);
    }

    // E on a selected workplace
    public void JobsOpenedSoundEffect()
    {
        source.PlayOneShot(jobsOpenedClip);
    }

    // Q on a selected workplace, or a refused trade
    public void JobsClosedSoundEffect()
    {
        source.PlayOneShot(jobsClosedClip);
    }

    // A trade goes through
    public void saleSoundEffect()
    {
        source.PlayOneShot(saleClip);
    }
}
