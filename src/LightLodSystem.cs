/*
 * Fades the shadows of shadow-casting lights according to their distance from the main camera.
 * Awake wraps each light that has shadows, found either in the whole scene or in manualLightsList,
 * in a LodedLight. Update then measures each wrapped light's camera distance every frame and
 * passes it to Process. Lights with shadows set to None at Awake are never tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightLodSystem : MonoBehaviour
{

    [System.Serializable]
    public class LodedLight
    {
        [SerializeField]
        private Light light;
        private AlloyAreaLight light_AlloyAreaLight;

        [SerializeField]
        private float distanceToCamera;
        [SerializeField]
        private float fadeValue;
        private LightShadows originalShadowMode;

        public LodedLight(Light _light)
        {
            light = _light;
            light_AlloyAreaLight = _light.GetComponent<AlloyAreaLight>();
            distanceToCamera = 9999f;
            // The shadow mode is captured here so Process can restore it once the light comes back
            // within range.
            originalShadowMode = _light.shadows;
        }

        public Vector3 GetPosition()
        {
            return light.transform.position;
        }

        public Light GetLight()
        {
            return light;
        }

        public void SetDistance(float f)
        {
            distanceToCamera = f;
        }

        public void Process(float _distanceToCamera, float _distanceToSwitchLod, float _switchDistance)
        {
            distanceToCamera = _distanceToCamera;

            // The fade is 0 within distanceToSwitchLod and rises linearly to 1 over the next
            // switchDistance; with the defaults 15 and 2, a distance of 16 gives 0.5 and thus
            // strength 0.5.
            fadeValue = Mathf.Clamp(distanceToCamera - _distanceToSwitchLod, 0, _switchDistance) / _switchDistance;

            float newValue = Mathf.Clamp01(1 - fadeValue);

            light.shadowStrength = newValue;

            // At full fade, shadows are switched off entirely; otherwise the original mode is
            // restored. Each check writes the property only when it differs.
            if (newValue == 0)
            {
                if (light.shadows != LightShadows.None)
                {
                    light.shadows = LightShadows.None;
                }
            }
            else
            {
                if (light.shadows != originalShadowMode)
                {
                    light.shadows = originalShadowMode;
                }
            }


        }
    }

    [Header("Settings")]
    public float distanceToSwitchLod = 15;
    public float switchDistance = 2;

    [Header("List Preview")]
    [SerializeField]
    private List<LightLodSystem.LodedLight> lodedLightList = new List<LightLodSystem.LodedLight>();

    public bool autoCollectLights;
    public List<Light> manualLightsList;
    bool initialized = false;

    Camera cam;
    private int frameOffset = 0;
    private const int frameInterval = 5;

    void Awake()
    {
        if (autoCollectLights)
        {
            // Auto-collection scans every Light in the scene once, so lights created later are not
            // included.
            Light[] lightList = FindObjectsOfType<Light>();

            foreach (Light light in lightList)
            {
                if (light.shadows != LightShadows.None)
                {
                    lodedLightList.Add(new LodedLight(light));
                }
            }
        }
        else
        {
            foreach (Light light in manualLightsList)
            {
                if (light.shadows != LightShadows.None)
                {
                    lodedLightList.Add(new LodedLight(light));
                }
            }
        }

        initialized = true;
    }

    private Camera GetMainCamera()
    {
        // Caches Camera.main, looking it up again while the cache is null.
        if (cam == null)
        {
            cam = Camera.main;
        }

        return cam;
    }

    void CalculateDistance()
    {
        foreach (LodedLight light in lodedLightList)
        {
            float distanceToCamera = Vector3.Distance(GetMainCamera().transform.position, light.GetPosition());

            light.Process(distanceToCamera, distanceToSwitchLod, switchDistance);
        }
    }

    void Update()
    {
        // Skips processing until Awake has built the list.
        if (!initialized) return;

        CalculateDistance();

    }
}
