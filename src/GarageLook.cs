/*
 * Lets the player cycle material options for each garage section and stores the chosen option
 * indexes per profile. copyWhichMaterial holds the option being previewed and saveMaterial the
 * confirmed one. SetChoosedMaterial commits the previews. Save and SaveToFile write the
 * saveMaterial values, and LoadFromFile reads them back and reapplies them through SwapMaterials.
 * The camera can also be moved between a list of camera points.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
//If material list have more than 1 material it generate name with coma between, eg. "numberMaterialToChange" : 1,2,3 
//All materials must be in Resources/GarageLookOptions folder
public class Section
{
    public string name;
    /// <summary>
    /// Confirmed option index for the section. This is the value that Save writes and Load
    /// restores.
    /// </summary>
    public int saveMaterial;
    /// <summary>
    /// Option index currently previewed for the section. It is restored into WhichMaterial when the
    /// section is selected again.
    /// </summary>
    public int copyWhichMaterial;
    public Renderer[] meshRenderer;
    public string[] projectMaterials;
    /// <summary>
    /// One entry per non-null renderer, in meshRenderer order, matched by the counter k in
    /// SwapMaterials.
    /// </summary>
    public string[] numberMaterialToChange;
}

public class GarageLook : MonoBehaviour
{
    public int WhichMaterial = 0;
    public int WhichSection = 0;
    public int whichCamera = 0;

    public bool SelectSectionActive = true;

    [HideInInspector]
    public NewHash hashtable;
    private static GarageLook m_Instance = null;
    /// <summary>
    /// Filled by LoadFromFile and read by Load, so Load needs LoadFromFile to have set it first.
    /// </summary>
    private int[] savedArray = null;

    [SerializeField]
    private int currentSectionName = 0;

    public List<Section> Sections;
    [SerializeField]
    private List<Transform> cameraPoints;

    public void SetCurrentSectionName(int newSectionName)
    {
        currentSectionName = newSectionName;
    }

    public int GetCurrentSectionName()
    {
        return currentSectionName;
    }

    /// <summary>
    /// Caches the first GarageLook found in the scene. OnDestroy clears the cache so a later scene
    /// finds its own instance.
    /// </summary>
    public static GarageLook Get()
    {
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType<GarageLook>();
        }
        return m_Instance;
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    public void PrepareCamera()
    {
        whichCamera = 0;
        // After reparenting, the local rotation and position are zeroed so the camera sits exactly
        // on the camera point.
        Camera.main.transform.SetParent(cameraPoints[whichCamera], true);
        Camera.main.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Camera.main.transform.localPosition = Vector3.zero;
    }

    public void ChangeCamera()
    {
        whichCamera++;
        if (whichCamera >= cameraPoints.Count)
        {
            whichCamera = 0;
        }

        ScreenFader.Get().NormalFadeIn();
        Camera.main.transform.SetParent(cameraPoints[whichCamera], true);
        Camera.main.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Camera.main.transform.localPosition = Vector3.zero;
        ScreenFader.Get().NormalFadeOut();
    }

    /// <summary>
    /// Wraps around at the end. With 3 options, index 2 goes to 0. The index is also stored as the
    /// section's preview before it is applied.
    /// </summary>
    public void NextMaterial()
    {
        WhichMaterial++;
        if (WhichMaterial >= Sections[currentSectionName].projectMaterials.Length)
        {
            WhichMaterial = 0;
        }
        Sections[currentSectionName].copyWhichMaterial = WhichMaterial;
        SwapMaterials(false);
    }

    public void PrevMaterial()
    {
        WhichMaterial--;
        if (WhichMaterial < 0)
        {
            WhichMaterial = Sections[currentSectionName].projectMaterials.Length - 1;
        }

        Sections[currentSectionName].copyWhichMaterial = WhichMaterial;
        SwapMaterials(false);
    }

    public void NextSection()
    {
        WhichSection++;
        if(WhichSection >= Sections.Count)
        {
            WhichSection = 0;
        }
        currentSectionName = WhichSection;
        // Changing section applies no material; it only restores that section's previewed index.
        WhichMaterial = Sections[WhichSection].copyWhichMaterial;
    }
    public void PrevSection()
    {
        WhichSection--;
        if (WhichSection < 0)
        {
            WhichSection = Sections.Count-1;
        }
        currentSectionName = WhichSection;
        WhichMaterial = Sections[WhichSection].copyWhichMaterial;
    }

    /// <summary>
    /// Commits every section's preview as its confirmed option.
    /// </summary>
    public void SetChoosedMaterial()
    {
        for (int i = 0; i <= Sections.Count - 1; i++)
        {
            Sections[i].saveMaterial = Sections[i].copyWhichMaterial;
        }
    }

    /// <summary>
    /// Resets every section to option 0 and applies it. IsLoadingFromSave is false here, so option
    /// 0 is actually assigned rather than skipped.
    /// </summary>
    public void LoadOriginalMaterial()
    {
        for (int i = 0; i < Sections.Count; i++)
        {
            currentSectionName = i;
            Sections[i].copyWhichMaterial = 0;
            Sections[i].saveMaterial = 0;
            WhichMaterial = Sections[currentSectionName].saveMaterial;
            SwapMaterials(false);
        }
        currentSectionName = 0;
        WhichSection = 0;
        WhichMaterial = 0;
    }
    //Loading material from file to actual game
    public void LoadSavedMaterials()
    {
        for (int i = 0; i < Sections.Count; i++)
        {
            currentSectionName = i;
            Sections[i].copyWhichMaterial = 0;
            WhichSection = i;
            WhichMaterial = Sections[currentSectionName].saveMaterial;
            // Applies the saved option for each section, with previews reset to 0. In this mode an
            // option of 0 leaves the renderer's current materials untouched.
            SwapMaterials(true);
        }
        currentSectionName = 0;
        WhichSection = 0;
        WhichMaterial = 0;
    }

    //Save actual to array
    public int[] Save()
    {
        // A new array with one entry per section, in section order.
        int[] savedArray = new int[Sections.Count];
        for (int i = 0; i < Sections.Count; i++)
        {
            savedArray[i] = Sections[i].saveMaterial;
        }

        return savedArray;
    }
    //Save array to file
    public bool SaveToFile()
    {
        NewGarageLookData data = new NewGarageLookData();
        data.savedIndexesOfMaterials = Save();
        // Stored under the selected profile as garageLook.dat.
        data.Save(ProfileManager.Get().GetSelectedProfile(), "garageLook.dat");

        return true;
    }

    public void Load(int amount)
    {
        // When there are more saved entries than sections, only the first Sections.Count entries
        // are used. For example, 5 saved entries and 3 sections restore 3.
        if (Sections.Count < savedArray.Length)
        {
            amount = Sections.Count;
        }

        for (int i = 0; i < amount; i++)
        {
            Sections[i].saveMaterial = savedArray[i];
        }

        LoadSavedMaterials();
    }

    public void LoadFromFile()
    {
        // Without the DLC check passing, nothing is loaded and the current materials stay.
        if (!SteamScript.GetDLC(6))
            return;

        NewGarageLookData data = new NewGarageLookData();
        data = data.Load(ProfileManager.Get().GetSelectedProfile(), "garageLook.dat");
        savedArray = data.savedIndexesOfMaterials;

        // No stored data leaves every section as it is.
        if (savedArray == null)
            return;

        Load(savedArray.Length);
    }

    private void SwapMaterials(bool IsLoadingFromSave)
    {
        // k advances only for non-null renderers, so null renderers do not consume an entry of
        // numberMaterialToChange.
        int k = 0;
        foreach (Renderer r in Sections[currentSectionName].meshRenderer)
        {
            if (r == null)
                continue;

            // Works on a copy of the slot array and writes it back once, after all replacements
            // for this renderer.
            Material[] SectionRenderer = r.sharedMaterials;
                foreach (Material MaterialInSection in SectionRenderer)
                {
                    for(int j = 0; j < Sections[currentSectionName].projectMaterials.Length; j++)
                    {
                        if (MaterialInSection == null)
                            break;

                        if (Sections.Count <= currentSectionName || Sections[currentSectionName].numberMaterialToChange.Length <= k)
                            continue;

                        // Splits an entry such as "1,2" into slots 1 and 2. A non-numeric piece
                        // makes Convert.ToInt32 throw.
                        string[] SplitArray = Sections[currentSectionName].numberMaterialToChange[k].Split(","[0]);

                        for (int i = 0; i < SplitArray.Length; i++)
                        {
                            int tmp = System.Convert.ToInt32(SplitArray[i]);
                            // Slot indexes outside the renderer's slot array are logged and
                            // skipped.
                            if (tmp >= SectionRenderer.Length || tmp < 0)
                            {
                                Debug.LogWarning("Renderer nie ma tylu materialow, sprawdz liste Number Material To Change");
                            }
                            else
                            {
                                if (Sections.Count <= currentSectionName || Sections[currentSectionName].projectMaterials.Length <= WhichMaterial)
                                    continue;

                                // When loading from a save, option 0 means keep the existing
                                // materials.
                                if (IsLoadingFromSave && WhichMaterial == 0)
                                    continue;

                                // Loads the option's material by name. For example, WhichMaterial
                                // 2 loads GarageLookOptions/ followed by projectMaterials[2].
                                SectionRenderer[System.Convert.ToInt32(SplitArray[i])] = Resources.Load("GarageLookOptions/" + Sections[currentSectionName].projectMaterials[WhichMaterial], typeof(Material)) as Material;
                            }
                        }
                    }
                }
            k++;
            r.materials = SectionRenderer;
        }
    }
}
