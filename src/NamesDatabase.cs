/*
 * Stores the English word pools for region, god, town and religion names as public string lists
 * that start empty and are filled by InitializeLists. No member here picks or joins words, so
 * anything reading these lists sees them empty until InitializeLists has run. Unity serializes
 * these public fields on the MonoBehaviour, so any entries set in the Inspector stay ahead of the
 * ones added in code.
 */
using UnityEngine;

public class NamesDatabase : MonoBehaviour
{
    /// <summary>
    /// Region word pools. After one call to InitializeLists they hold 11 adjectives, 9 place
    /// descriptors and 12 possessor words.
    /// </summary>
    public System.Collections.Generic.List<string> ENRegionNameAdjectives = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> ENRegionNameDescriptors = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> ENRegionNamePossesors = new System.Collections.Generic.List<string>();

    /// <summary>
    /// God word pools. After one call to InitializeLists they hold 13 possessor names and 17
    /// adjectives.
    /// </summary>
    public System.Collections.Generic.List<string> ENGodNamePossesors = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> ENGodNameAdjectives = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Ten complete town names, each already a full name with no parts to combine.
    /// </summary>
    public System.Collections.Generic.List<string> ENTownNames = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Six religion prefixes, each ending in "of " with a trailing space, so a name appended
    /// straight after needs no separator: "Cult of " + "Korr" gives "Cult of Korr".
    /// </summary>
    public System.Collections.Generic.List<string> ENReligionNamesPrefix = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Appends every entry with Add and never clears the lists first. A second call therefore
    /// doubles each list, so 11 region adjectives become 22 with every word repeated. The order of
    /// the Add calls fixes each word's index.
    /// </summary>
    public void InitializeLists()
    {
        //Region Name Adjectives
        ENRegionNameAdjectives.Add("Glowing");
        ENRegionNameAdjectives.Add("Peaceful");
        ENRegionNameAdjectives.Add("Nauseating");
        ENRegionNameAdjectives.Add("Prosperous");
        ENRegionNameAdjectives.Add("Delightful");
        ENRegionNameAdjectives.Add("Massive");
        ENRegionNameAdjectives.Add("Mammoth");
        ENRegionNameAdjectives.Add("Smelly");
        ENRegionNameAdjectives.Add("Imposing");
        ENRegionNameAdjectives.Add("Wet");
        ENRegionNameAdjectives.Add("Glimmering");

        //Region Name Descriptors
        ENRegionNameDescriptors.Add("Valley");
        ENRegionNameDescriptors.Add("Hills");
        ENRegionNameDescriptors.Add("Shire");
        ENRegionNameDescriptors.Add("Dale");
        ENRegionNameDescriptors.Add("Cliffs");
        ENRegionNameDescriptors.Add("Range");
        ENRegionNameDescriptors.Add("Peaks");
        ENRegionNameDescriptors.Add("Glen");
        ENRegionNameDescriptors.Add("Grove");

        //Region Name Possesors
        ENRegionNamePossesors.Add("Palador");
        ENRegionNamePossesors.Add("Estebeorn");
        ENRegionNamePossesors.Add("Vommon");
        ENRegionNamePossesors.Add("Frody");
        ENRegionNamePossesors.Add("Gary");
        ENRegionNamePossesors.Add("Farundir");
        ENRegionNamePossesors.Add("Glory");
        ENRegionNamePossesors.Add("Suffering");
        ENRegionNamePossesors.Add("Anguish");
        ENRegionNamePossesors.Add("Delight");
        ENRegionNamePossesors.Add("Spanking");
        ENRegionNamePossesors.Add("Mordo");

        //God Name Possesors
        ENGodNamePossesors.Add("Korr");
        ENGodNamePossesors.Add("Malthus");
        ENGodNamePossesors.Add("Tierna");
        ENGodNamePossesors.Add("Parabus");
        ENGodNamePossesors.Add("Stanley");
        ENGodNamePossesors.Add("Hagron");
        ENGodNamePossesors.Add("Gruenvold");
        ENGodNamePossesors.Add("Todd");
        ENGodNamePossesors.Add("Paragon");
        ENGodNamePossesors.Add("Zeus");
        ENGodNamePossesors.Add("Raul");
        ENGodNamePossesors.Add("Erries");
        ENGodNamePossesors.Add("Krahn");

        //God Name Adjectives
        ENGodNameAdjectives.Add("Able");
        ENGodNameAdjectives.Add("Admirable");
        ENGodNameAdjectives.Add("Angry");
        ENGodNameAdjectives.Add("Bubbling");
        ENGodNameAdjectives.Add("Brooding");
        ENGodNameAdjectives.Add("Vicious");
        ENGodNameAdjectives.Add("Mighty");
        ENGodNameAdjectives.Add("Salty");
        ENGodNameAdjectives.Add("Smelly");
        ENGodNameAdjectives.Add("Sweaty");
        ENGodNameAdjectives.Add("Shriveled");
        ENGodNameAdjectives.Add("Spicy");
        ENGodNameAdjectives.Add("Holy");
        ENGodNameAdjectives.Add("Kind");
        ENGodNameAdjectives.Add("Ravenous");
        ENGodNameAdjectives.Add("Generous");
        ENGodNameAdjectives.Add("Destroyer");

        //City Names
        ENTownNames.Add("Peanut Town");
        ENTownNames.Add("Brookside");
        ENTownNames.Add("Tinopolis");
        ENTownNames.Add("Valium City");
        ENTownNames.Add("Orstok");
        ENTownNames.Add("Nemus");
        ENTownNames.Add("Torrisville");
        ENTownNames.Add("Westwood");
        ENTownNames.Add("The Fake Shire");
        ENTownNames.Add("Hueopoly");

        //Religion Name Prefixes
        ENReligionNamesPrefix.Add("The Followers of ");
        ENReligionNamesPrefix.Add("The Believers of ");
        ENReligionNamesPrefix.Add("Cult of ");
        ENReligionNamesPrefix.Add("Thought of ");
        ENReligionNamesPrefix.Add("The Passion of ");
        ENReligionNamesPrefix.Add("The Children of ");
    }

}
