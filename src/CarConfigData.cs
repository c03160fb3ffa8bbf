/*
 * Holds one car's configuration record: source file path, identifiers, config count, a list of INI
 * configs, file type and DLC value.
 */
using UnityEngine;
using System.Collections.Generic;
using INI;

[System.Serializable]
public class CarConfigData
{
    public string PathToFile = string.Empty;
    public string CarID;
    public string CarName;
    public int AmountOfConfigs = 1;
    public List<INIUnity> CarConfigs;
    public CarFileType FileType;
    public int DLC;

    public INIUnity SpecialFile;
}
