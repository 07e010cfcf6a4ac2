using System;
using System.Linq;
using UnityEngine;

public class GameStartGenerator : MonoBehaviour {

  public GameObject namesDatabaseObj;

  // Use this for initialization
  void Start() {
    

  }

  // Update is called once per frame
  void Update() {

  }

  /// <summary>
  /// Creates the name of a region using a looping container called NamesDatabase. 
  /// Names used follow this structure:
  /// 
  /// // "The {Adjective} {Descriptor} of {(of)Possessor}"
  /// 
  /// Here are a few examples in action:
  /// 
  /// The Hungry Beast of Gluttony
  /// 
  /// The Dark Tempest of Spring
  /// 
  /// The Terrific God of Aquaria
  /// </summary>
  /// <returns>The region name.</returns>
  public string CreateRegionName() {

    // Every generator fetches the database and calls InitializeLists before reading a list, so
    // each method works on its own without relying on another having run first.
    NamesDatabase namesDatabase = namesDatabaseObj.GetComponent<NamesDatabase>();
    namesDatabase.InitializeLists();

    string regionName = "";

    // the main structure is as follows:
    // "The {Adjective} {Courage / Calamity / Chaos} of {(of) God / Virtue / Element}"
    regionName = "The ";
    // The integer overload of Random.Range excludes the upper bound, so index Count - 1 is the
    // largest picked. An empty list gives Range(0, 0), which returns 0 and then throws on the
    // index.
    regionName += namesDatabase.ENRegionNameAdjectives[UnityEngine.Random.Range(0, namesDatabase.ENRegionNameAdjectives.Count)] + " ";
    regionName += namesDatabase.ENRegionNameDescriptors[UnityEngine.Random.Range(0, namesDatabase.ENRegionNameDescriptors.Count)] + " of ";
    // No trailing space here, unlike the two lines above; the possessor closes the name.
    regionName += namesDatabase.ENRegionNamePossesors[UnityEngine.Random.Range(0, namesDatabase.ENRegionNamePossesors.Count)];

    return regionName;
  }

  /// <summary>
  /// Generate the name of the players god. 
  /// Names used follow this structure.
  /// 
  /// // "{(possessor) God / Deity / Maker} the {adjective}"
  /// </summary>
  /// <returns>A full god name.</returns>
  public string GenerateGodName() {

    // setup the names database and initialzie all variables using godnames
    NamesDatabase namesDatabase = namesDatabaseObj.GetComponent<NamesDatabase>();
    namesDatabase.InitializeLists();

    // here is our god name syntax: "{(possessor) God / Deity / Maker} the {adjective}"
    string godName = namesDatabase.ENGodNamePossesors[UnityEngine.Random.Range(0, namesDatabase.ENGodNamePossesors.Count)] + " the ";
    // With "Maker" and "Wise" drawn this yields "Maker the Wise".
    godName += namesDatabase.ENGodNameAdjectives[UnityEngine.Random.Range(0, namesDatabase.ENGodNameAdjectives.Count)];

    return godName;
  }

  /// <summary>
  /// Generates the name of the player's religion using their god's name.
  /// Here are examples of religion names that can be generated:
  /// 
  /// Followers of the [god]
  /// 
  /// Supporters of the [god]
  /// 
  /// Sect of the [god]
  /// </summary>
  /// <returns>The religion name.</returns>
  /// <param name="godName">Name of the god to use for making the religion name.</param>
  public string GenerateReligionName(string godName) {

    // setup the names database and initialzie all variables
    NamesDatabase namesDatabase = namesDatabaseObj.GetComponent<NamesDatabase>();
    // The prefix is joined with no separator, so any space or "the" between prefix and god name
    // must be part of the prefix entry itself.
    namesDatabase.InitializeLists();

    // here is our religion name syntax: "{prefix}{god name}"
    return namesDatabase.ENReligionNamesPrefix[UnityEngine.Random.Range(0, namesDatabase.ENReligionNamesPrefix.Count)] + godName;
  }

  /// <summary>
  /// Generates a town name from a list of town names that are stored
  /// and initialized inside of the NamesDatabase gameobject.
  /// </summary>
  /// <returns>The town name.</returns>
  public string GenerateTownName() {

    // setup the names database and initialzie all variables
    NamesDatabase namesDatabase = namesDatabaseObj.GetComponent<NamesDatabase>();
    // An empty ENTownNames list makes the index below throw.
    namesDatabase.InitializeLists();

    // town names are initialized as a single list of canned responses alone.
    return namesDatabase.ENTownNames[UnityEngine.Random.Range(0, namesDatabase.ENTownNames.Count)];
  }
}
