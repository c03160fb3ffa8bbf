/*
 * Renders thumbnail PNGs of car parts and whole cars. It aims the main camera at a temporary
 * object, renders into an offscreen RenderTexture, reads the pixels back, downscales them and
 * writes the file. When the static CanGenerateForCar flag is set, Start reads a command from
 * PlayerPrefs (either "All" or one car ID) and starts whole-car shots in the "ThumbnailsCar" scene
 * or per-part shots in other scenes. Generate takes one shot; callers start it and then poll the
 * shared inProgress flag, which Generate clears when it finishes. Per-car runs report through
 * carGenerateComplete, so the "All" loops move on one car at a time, and the same PlayerPrefs key
 * tells Generate which car folder body-part images go into.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using OrbCreationExtensions;

public class GenerateGallery : MonoBehaviour {

    /// <summary>
    /// Start does nothing unless this is true; being static, it keeps its value across the scene
    /// loads this class triggers.
    /// </summary>
    public static bool CanGenerateForCar = false;

    /// <summary>
    /// When true, non-body part images go to a Previews folder beside the Assets folder instead of
    /// Sprites/InventoryTextures.
    /// </summary>
    [SerializeField]
    private bool generateOutsideProject;
    /// <summary>
    /// Offscreen target the main camera renders into; a new one is created on every shot, and
    /// ReadPixels pulls the image from it.
    /// </summary>
    RenderTexture grabTex;
    /// <summary>
    /// Handshake with Generate: callers set it true right after starting Generate and wait, and
    /// Generate sets it false as its last step.
    /// </summary>
    bool inProgress;
    [SerializeField]
    private CarLoader carLoader;
    /// <summary>
    /// Final side length of part thumbnails; they are rendered at twice this (512x512) and scaled
    /// down to 256x256.
    /// </summary>
    int size = 256;
    /// <summary>
    /// Final whole-car image size; rendering happens at four times this, 2048x1024, and is scaled
    /// back to 512x256.
    /// </summary>
    Vector2 sizeForCar = new Vector2(512, 256);
    [SerializeField]
    [Tooltip("-1 for generate all")]
    private int amountToGenerate = -1;
    private string command;
    /// <summary>
    /// Starts true so the "All" loops do not wait before their first car; per-car coroutines set it
    /// false on entry and true when done.
    /// </summary>
    private bool carGenerateComplete = true;

    public void Start()
    {
        if (CanGenerateForCar)
        {
            // The same key is rewritten by the "All" loops for each car and read back by Generate
            // to locate the car's folder.
            command = PlayerPrefs.GetString("CarToGenerateThumbnails", string.Empty);
            if (SceneManager.GetActiveScene().name == "ThumbnailsCar")
            {
                if (command == "All")
                {
                    StartCoroutine(GenerateForAllCar());
                }
                else
                {
                    StartCoroutine(GenerateForCar(command));
                }
            }
            else
            {
                if (command == "All")
                {
                    StartCoroutine(GenerateThumbnailsForAllCar());
                }else
                {
                    StartCoroutine(GenerateThumbnailsForChoosenCar(command));
                }
            }
        }
       
    }


    IEnumerator GenerateThumbnailsForAllCar()
    {
        // StartCoroutine runs the nested coroutine synchronously up to its first yield, so
        // carGenerateComplete is already false when the wait loop below first checks it.
        List<CarConfigData> carNames = Singleton<CarBundleLoader>.Instance.CarNames();

        for (int i = 0; i < carNames.Count; i++)
        {
            // Must be stored before the part coroutine starts, because Generate reads this key to
            // build the output folder for body parts.
            PlayerPrefs.SetString("CarToGenerateThumbnails", carNames[i].CarID);
            StartCoroutine(GenerateThumbnailsForChoosenCar(carNames[i].CarID));
            Debug.Log("Generate for: " + carNames[i].CarID);

            while (!carGenerateComplete)
            {
                yield return new WaitForEndOfFrame();
            }

        }
    
    }

    IEnumerator GenerateThumbnailsForChoosenCar(string carToLoad)
    {
        Debug.Log("GenerateThumbnailsForChoosenCar");
        // Cleared first so a caller polling the flag waits until the end of this coroutine.
        carGenerateComplete = false;
        if(SceneManager.GetActiveScene().name != "Thumbnails")
        {
            yield break;
        }

             if (carToLoad == string.Empty)
             {
                 UnityEngine.SceneManagement.SceneManager.LoadScene("Car_Editor");
             }

        Debug.Log("Start generating thumbnails for " + carToLoad);


        //generate body


            yield return Singleton<CarBundleLoader>.Instance.GetCarFromAssetBundle(carToLoad + ".cms", "model");

        // The bundle load is expected to leave a scene object named after the car file, holding
        // the car's parts under a "model(Clone)" child.
        GameObject model = GameObject.Find(carToLoad + ".cms");
        int childCount = model.transform.Find("model(Clone)").transform.childCount;
        inProgress = false;
        for (int i = 0; i < childCount; i++)
        {
            string modelName = model.transform.Find("model(Clone)").GetChild(i).gameObject.name;

            // These children are skipped and get no thumbnail; the names are matched exactly or by
            // substring as written.
            if (modelName.Contains("model(Clone)") || modelName.Equals("bottom") || modelName.Equals("body") || modelName.Contains("wskazowka") || modelName.Contains("details") || modelName.Contains("details2") || modelName.Contains("details3"))
            {
                continue;
            }
            // Body parts go through the isBody branch, which frames the part from a fixed side
            // chosen by its name.
            StartCoroutine(Generate(model.transform.Find("model(Clone)").GetChild(i).gameObject, true));
            // Set after StartCoroutine returns; Generate cannot clear it before this, since its
            // first yield comes before it resets the flag.
            inProgress = true;
            while (inProgress)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // The loaded car is removed so the tuning parts below are not photographed next to it.
        Destroy(model);
        yield return new WaitForEndOfFrame();


        List<GameObject> tuningParts = Singleton<CarBundleLoader>.Instance.GetTuningParts(carToLoad + ".cms");
        inProgress = false;
 
        foreach (GameObject part in tuningParts)
        {
            // Parts whose names contain "collider" get no image.
            if (part.name.Contains("collider"))
            {
                continue;
            }

            // Guards against starting a shot while an earlier one still owns the camera and
            // grabTex.
            while (inProgress)
            {
              yield return new WaitForEndOfFrame();
            }
            
                StartCoroutine(Generate(part, true));
                inProgress = true;
                while (inProgress)
                {
                    yield return new WaitForEndOfFrame();
                }
           
        }
        // Signals the "All" loop that this car is finished.
        carGenerateComplete = true;
        // In an "All" run the scene is not reloaded here, so the outer loop keeps going; a
        // single-car run returns to "Car_Editor" instead.
        if(command != "All")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Car_Editor");
        }
     
    }

    /// <summary>
    /// Wraps the coroutine so code without an IEnumerator can start it; it runs on this component.
    /// </summary>
    public void StartGenerateForParts(List<GameObject> parts)
    {
        StartCoroutine(GenerateForParts(parts));
    }
    

    /// <summary>
    /// Takes parts one at a time: each new Generate starts only after the previous one clears
    /// inProgress. The coroutine ends as soon as the last Generate is started and does not wait for
    /// it to finish.
    /// </summary>
    public IEnumerator GenerateForParts(List<GameObject> parts)
    {
        inProgress = false;
        int i = 0;
        foreach(GameObject part in parts)
        {
            if(i == amountToGenerate)
            {
                Debug.Log("Wyjscie");
                break;
            }
            while (inProgress)
            {
                yield return new WaitForEndOfFrame();
            }
           
            // Non-body mode: the camera angle comes from tags, names and the part's unmount
            // direction, and the file goes into the project folders.
            StartCoroutine(Generate(part, false));
            inProgress = true;
            i++;
        }
    }


    IEnumerator GenerateForAllCar()
    {
        List<CarConfigData> carNames = Singleton<CarBundleLoader>.Instance.CarNames();

        for (int i = 0; i< carNames.Count; i++)
        {
            PlayerPrefs.SetString("CarToGenerateThumbnails", carNames[i].CarID);
            StartCoroutine(GenerateForCar(carNames[i].CarID)); 
            Debug.Log("Generate for: " + carNames[i].CarID);

            // GenerateForCar has already cleared the flag before returning from StartCoroutine, so
            // this waits for the whole capture.
            while (!carGenerateComplete)
            {
                yield return new WaitForEndOfFrame();
            }
            // Removes the car from the scene before the next one is loaded in the same scene.
            carLoader.DeleteCar();
            yield return new WaitForEndOfFrame();

        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("Car_Editor");
    }


    /// <summary>
    /// Loads one car through carLoader, places it and applies the default livery, then captures a
    /// single wide shot of the main camera's view.
    /// </summary>
    public IEnumerator GenerateForCar(string carName)
    {
        carGenerateComplete = false;
        StartCoroutine(carLoader.LoadCar(carName));
        // LoadCar runs as its own coroutine, so completion is detected by polling IsCarLoaded once
        // per frame.
        while(!carLoader.IsCarLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        carLoader.PlaceAtPosition();

        carLoader.SetDefaultCarLivery();
        yield return new WaitForEndOfFrame();
        // These are global quality settings, so they stay changed after the coroutine ends.
        QualitySettings.pixelLightCount = 6;
        QualitySettings.shadowDistance = 5;

        // Oversized render, four times the final size on each axis; the depth buffer is 16 bits.
        grabTex = new RenderTexture(Convert.ToInt32(sizeForCar.x * 4), Convert.ToInt32(sizeForCar.y * 4), 16);
        grabTex.format = RenderTextureFormat.ARGB32;
        grabTex.Create();
        Camera.main.targetTexture = grabTex;
        
        // Waits one frame so the camera has drawn into grabTex before it is read.
        yield return new WaitForEndOfFrame();


        // ReadPixels copies from whatever RenderTexture is active, so grabTex is made active for
        // the read and cleared afterwards.
        RenderTexture.active = grabTex;
        Texture2D previewTex = new Texture2D(Convert.ToInt32(sizeForCar.x * 4), Convert.ToInt32(sizeForCar.y * 4), TextureFormat.RGB24, false);
        previewTex.ReadPixels(new Rect(0, 0, sizeForCar.x * 4, sizeForCar.y * 4),0,0);
        RenderTexture.active = null;

        // previewTex is passed in and no result is taken back; previewTex is what gets encoded
        // next.
        TextureScale.Bilinear(previewTex, Convert.ToInt32(sizeForCar.x), Convert.ToInt32(sizeForCar.y));

        byte[] bytesBody = previewTex.EncodeToPNG();
        Destroy(previewTex);
        string directory = Path.GetDirectoryName(Singleton<CarBundleLoader>.Instance.GetBundleDirectory(carName + ".cms") );
  
        // The name combines the lower-cased bundle folder and the car ID; for example, directory
        // "D:/Cars/Sedan" and car "s1" give "D:/Cars/Sedan/PartThumb/car_sedan-s1.png".
        string path = directory + "/PartThumb/car_" + Path.GetFileName(directory).ToLower() + "-" + carName + ".png";

        // The PartThumb folder is never created here; without it no file is written.
        if (!Directory.Exists(directory + "/PartThumb/"))
        {
            Debug.Log("Nie ma folderu PartThumb, trzeba go zrobic");
            // The flag is still set on this early exit so the "All" loop moves on to the next car.
            carGenerateComplete = true;
            yield break;
        }

        File.WriteAllBytes(path, bytesBody);
        carGenerateComplete = true;

        if ( command != "All")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Car_Editor");
        }
        


    }


    /// <summary>
    /// Takes one thumbnail of prefab using a temporary clone, then destroys the clone and detaches
    /// the camera. Body parts are framed from a fixed side and written next to the car bundle;
    /// other parts use tag- and direction-based angles and are written into the project.
    /// </summary>
    public IEnumerator Generate(GameObject prefab, bool isBody)
    {
        if(prefab == null)
        {
            yield break;
        }
        Debug.Log("Make thumbnail for " + prefab.name);
        QualitySettings.pixelLightCount = 6;
        QualitySettings.shadowDistance = 5;

        // A 512x512 render that is later scaled to 256x256 for smoother edges.
        grabTex = new RenderTexture(size * 2, size * 2, 16);
        grabTex.format = RenderTextureFormat.ARGB32;
        grabTex.Create();
        Camera.main.targetTexture = grabTex;
        // Geometry beyond 6 units from the camera is clipped, so only the nearby part shows.
        Camera.main.farClipPlane = 6;

        GameObject temp = null;

        Vector2 thumbnailSize = new Vector2(size, size);

        if(isBody)
        {
            // Set by the caller for the current car; it picks the car folder that this part's
            // image is saved in.
            string carToLoad = PlayerPrefs.GetString("CarToGenerateThumbnails", string.Empty);
            temp = Instantiate(prefab, new Vector3(0, 0, 0), prefab.transform.rotation) as GameObject;
            // The clone sits at the origin, so this moves it by minus its bounds centre, bringing
            // that centre to the origin; a centre at (0.5, 1, 0) makes the position (-0.5, -1, 0).
            temp.transform.position += temp.transform.position - temp.GetWorldBounds().center;
            Singleton<CarBundleLoader>.Instance.SwapMaterials(temp);

            Vector2 XYDeg = Vector2.zero;
            // The bounds diagonal length sets the camera distance further down.
            float vol = temp.GetWorldBounds().size.magnitude;

            // The first matching name wins, so the order of these tests decides the view; XYDeg
            // holds pitch and yaw, and left-side parts are viewed with yaw -90 and right-side
            // parts with yaw 90.
            if (prefab.name.Contains("door_front_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("door_front_right"))
            {
                XYDeg = new Vector2(0, 90);
            }

            else if (prefab.name.Contains("door_rear_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("door_rear_right"))
            {
                XYDeg = new Vector2(0, 90);
            }

            else if (prefab.name.Contains("fender_front_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("fender_front_right"))
            {
                XYDeg = new Vector2(0, 90);
            }

            else if (prefab.name.Contains("fender_rear_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("fender_rear_right"))
            {
                XYDeg = new Vector2(0, 90);
            }

            else if (prefab.name.Contains("bumper_front"))
            {
                XYDeg = new Vector2(0, 0);
            }

            else if (prefab.name.Contains("bumper_rear"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("taillight_left"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("taillight_right"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("taillight_left_trunk"))
            {
                XYDeg = new Vector2(0, 180);
            }
            else if (prefab.name.Contains("taillight_right_trunk"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("window_front"))
            {
                XYDeg = new Vector2(0, 0);
            }

            else if (prefab.name.Contains("window_back"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("window_trunk"))
            {
                XYDeg = new Vector2(0, 180);
            }

            else if (prefab.name.Contains("window_body_right_1"))
            {
                XYDeg = new Vector2(0, 90);
            }
            else if (prefab.name.Contains("window_body_left_1"))
            {
                XYDeg = new Vector2(0, -90);
            }
            else if (prefab.name.Contains("window_door_front_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("window_door_front_right"))
            {
                XYDeg = new Vector2(0, 90);
            }

            else if (prefab.name.Contains("window_door_rear_left"))
            {
                XYDeg = new Vector2(0, -90);
            }

            else if (prefab.name.Contains("window_door_rear_right"))
            {
                XYDeg = new Vector2(0, 90);
            }
            else if (prefab.name.Contains("mirror_left"))
            {
                XYDeg = new Vector2(0, 0);
            }

            else if (prefab.name.Contains("mirror_right"))
            {
                XYDeg = new Vector2(0, 0);
            }
            else if (prefab.name.Contains("headlight_left"))
            {
                XYDeg = new Vector2(0, 0);
            }

            else if (prefab.name.Contains("headlight_right"))
            {
                XYDeg = new Vector2(0, 0);
            }
            else if (prefab.name.Contains("trunk"))
            {
                XYDeg = new Vector2(0, 180);
            }
            else if (prefab.name.Contains("hood"))
            {
                // Pitch 90 points the camera straight down, so the hood is seen from above.
                XYDeg = new Vector2(90, 0);
            }
            else if (prefab.name.Contains("clamshell_rear"))
            {
                XYDeg = new Vector2(0, 180);
            }
            else if (prefab.name.Contains("clamshell_front"))
            {
                XYDeg = new Vector2(90, 0);
            }
            if(prefab.name.Contains("window_"))
            {
                // Renderer.materials returns per-renderer material instances, so the 0.2 alpha
                // only affects this temporary clone.
                foreach(Material m in temp.GetComponent<Renderer>().materials) //funkcja umozliwiająca prześwitywanie przezroczystych szyb
                {
                    Color col = m.color;
                    col.a = .2f;
                    m.color = col;
                }
            }

            Quaternion desiredRotation = UnityEngine.Quaternion.Euler(XYDeg.x, XYDeg.y, 0);
            Camera.main.transform.rotation = desiredRotation;

            // Backs the camera away from the bounds centre along its view direction by 1.5 times
            // the diagonal; with yaw -90 and diagonal 2, the camera sits 3 units along +x looking
            // toward -x.
            Camera.main.transform.position = temp.gameObject.GetWorldBounds().center - desiredRotation * ( new Vector3(0f, 0f, vol * 1.5f));
            // Renders into grabTex at once; the frame wait that follows comes before the pixels
            // are read back.
            Camera.main.Render();

            yield return new WaitForEndOfFrame();

            RenderTexture.active = grabTex;
            Texture2D previewTex = new Texture2D(size * 2, size * 2, TextureFormat.ARGB32, false);
            previewTex.ReadPixels(new Rect(0, 0, size * 2, size * 2), 0, 0);
            RenderTexture.active = null;

            TextureScale.Bilinear(previewTex, Convert.ToInt32(thumbnailSize.x), Convert.ToInt32(thumbnailSize.y));

            byte[] bytesBody = previewTex.EncodeToPNG();
            Destroy(previewTex);

            string directory = Path.GetDirectoryName(Singleton<CarBundleLoader>.Instance.GetBundleDirectory(carToLoad + ".cms"));
            // Same naming pattern as whole-car images, but with the part's name after the
            // lower-cased folder name.
            string path = directory + "/PartThumb/car_" + Path.GetFileName(directory).ToLower() + "-" + prefab.name + ".png";


            // Without the PartThumb folder the coroutine ends here without writing a file.
            if (!Directory.Exists(directory + "/PartThumb/"))
            {
                Debug.Log("Nie ma folderu PartThumb, trzeba go zrobic : " + directory + "/PartThumb/");
                Destroy(temp);
                Camera.main.targetTexture = null;
                inProgress = false;
                yield break;
            }

            File.WriteAllBytes(path, bytesBody);

        }
        else
        {

            // temp is always null at this point, so nothing is destroyed here.
            if (temp != null)
                Destroy(temp);

            temp = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

            if(temp.tag == "Parts_Bench")
            {
                // The bench is rotated before it is centred, because centring uses world bounds,
                // which depend on rotation.
                temp.transform.rotation = UnityEngine.Quaternion.Euler(270, 270, 0);
            }
            if(temp.name.StartsWith("engine_"))
            {
                // Engines with this pivot child take the child's world rotation, so they are shown
                // the way they sit on the stand.
                Transform engineStand = temp.transform.Find("#engineStandPivot");
                if (engineStand)
                {
                    temp.transform.rotation = engineStand.rotation;
                }
            }

            // Rims are not recentred; their camera aims at the origin instead of the bounds
            // centre.
            if(temp.tag != "Parts_Rim")
            {
                temp.transform.position += temp.transform.position - temp.GetWorldBounds().center;
            }

            float vol = temp.GetWorldBounds().size.magnitude;

            Vector3 unmountDir = Vector3.zero;
            PartScript pS = temp.GetComponent<PartScript>();
            if (pS)
            {
                // The unmount direction is turned into world space using the clone's current
                // rotation; parts without PartScript keep Vector3.zero.
                switch( pS.unmountDirection )
                {
                    case direction.front:
                        unmountDir = temp.transform.TransformDirection(Vector3.forward);
                        break;

                    case direction.up:
                        unmountDir = temp.transform.TransformDirection(Vector3.up);
                        break;

                    case direction.down:
                        unmountDir = temp.transform.TransformDirection(-Vector3.up);
                        break;

                    case direction.back:
                        unmountDir = temp.transform.TransformDirection(-Vector3.forward);
                        break;

                    case direction.right:
                        unmountDir = temp.transform.TransformDirection(Vector3.right);
                        break;

                    case direction.left:
                        unmountDir = temp.transform.TransformDirection(-Vector3.right);
                        break;

                    default:
                    case direction.none:
                        unmountDir = Vector3.zero;
                        break;
                }
            }
            float YDeg;
            // A positive world x in the unmount direction views the part from yaw 225 instead of
            // 45; a zero vector gives 45.
            if (unmountDir.x > 0)
            {
                YDeg = 225;
            }
            else
            {
                YDeg = 45;
            }

            float XDeg = 15;
            vol = temp.GetWorldBounds().size.magnitude;

            // The checks from here on override one another in order, so a later match wins; the
            // engine check comes last and beats every other one.
            if (temp.name.Contains("#"))
            {
                YDeg = 225;
            }
            if (temp.tag == "Parts_Rim")
            {
                YDeg = 240;
                XDeg = 5;
                // A fixed distance scale replaces the bounds size, so rims are framed 0.8 units
                // from the origin (0.5 x 1.6).
                vol = 0.5f;
                // Sets blend shape 0 on the "srodek" and "szerokosc" children, then narrows the
                // clone along x to 0.7 before the shot.
                temp.transform.Find("srodek").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 10);
                temp.transform.Find("szerokosc").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 10);
                temp.transform.localScale = new Vector3(0.7f, 1, 1);
            }

            if (temp.tag == "Parts_Tire")
            {
                YDeg = 230;
                XDeg = 5;
                vol = 0.6f;
                // The tire's own blend shape 0 is set to 40, with the same 0.7 x scale as rims.
                temp.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 40);
                temp.transform.localScale = new Vector3(0.7f, 1, 1);
            }

            if (temp.tag == "Parts_Steeringwheel")
            {
                YDeg = 180;
                XDeg = 0f;
            }

            if (temp.tag == "Parts_Seat")
            {
                YDeg = 235;
                XDeg = 15;
            }

            if (temp.tag == "Parts_Bench")
            {
                YDeg = 235;
                XDeg = 15;
            }

            if(temp.name.StartsWith("engine_"))
            {
                // Pitch 90 with yaw 90 views the engine straight down, turned a quarter-turn.
                XDeg = 90f;
                YDeg = 90f;
            }
            Quaternion desiredRotation = UnityEngine.Quaternion.Euler(XDeg, YDeg, 0);
            Camera.main.transform.rotation = desiredRotation;

            // vector according rotation
            if(temp.tag != "Parts_Rim")
            {
                // Non-rim parts are framed from 1.6 times their bounds diagonal, slightly farther
                // than the 1.5 used for body parts.
                Camera.main.transform.position = temp.gameObject.GetWorldBounds().center - desiredRotation * (new Vector3(0f, 0f, vol * 1.6f));
            }
            else
            {
                Camera.main.transform.position = new Vector3(0, 0, 0) - desiredRotation * (new Vector3(0f, 0f, vol * 1.6f));
            }
            Camera.main.Render();

            yield return new WaitForEndOfFrame();

            RenderTexture.active = grabTex;
            Texture2D previewTex = new Texture2D(size * 2, size * 2, TextureFormat.ARGB32, false);
            previewTex.ReadPixels(new Rect(0, 0, size * 2, size * 2), 0, 0);
            previewTex.Apply();
            RenderTexture.active = null;

            // Brings the 512x512 capture down to the 256x256 thumbnailSize.
            TextureScale.Bilinear(previewTex, (int)thumbnailSize.x, (int)thumbnailSize.y);

            byte[] bytes = previewTex.EncodeToPNG();
            Destroy(previewTex);

            string filepath;

            if (generateOutsideProject)
            {
                // Application.dataPath is the Assets folder, so "/../Previews" sits beside it at
                // the project root.
                filepath = Application.dataPath + "/../Previews/" + prefab.name + ".png";
            }
            else
            {
                filepath = Application.dataPath + "/Sprites/InventoryTextures/" + prefab.name + ".png";
            }

            // The file is named only after the prefab, so two prefabs with the same name write to
            // the same file.
            File.WriteAllBytes(filepath, bytes);
        }

  
        if (temp)
            Destroy(temp);

        // Puts the main camera back to drawing to the screen.
        Camera.main.targetTexture = null;

        yield return new WaitForEndOfFrame();

        // Cleared only after one more frame, so a waiting caller starts the next shot with the
        // clone already destroyed.
        inProgress = false;
    }
    
}
