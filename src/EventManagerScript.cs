using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires and locust swarms are tracked in these lists, but Save writes an empty file and Load reads
/// nothing, so neither survives a save.
/// </summary>
public class EventManagerScript : MonoBehaviour
{

    // This is a list of all active fires.  It helps track which fires you are adding firefighters to and where to tell each firefighter to move
    // to.


    public List<fireControllerScript> AllFires = new List<fireControllerScript>();
    public List<locustSwarmControllerScript> AllLocusts = new List<locustSwarmControllerScript>();

    void Start()
    {
    }

    public void Save()
    {
        using (ES2Writer w = ES2Writer.Create(CoreControllerScript.saveSlotNumber + "Event Manager"))
        {

            w.Save();
        }
    }

    public void Load()
    {
        using (ES2Reader r = ES2Reader.Create(CoreControllerScript.saveSlotNumber + "Event Manager"))
        {
        }
    }

    public GroundTextureClassScript CreateGroundTexture(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Ground Texturing/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<GroundTextureClassScript>();
    }
}
