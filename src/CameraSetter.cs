/*
 * Applies the game's graphics toggles to this camera in Awake: post-processing antialiasing,
 * bloom, screen-space reflection and motion blur, plus the ambient occlusion and sharpen
 * components when present.
 */
using UnityEngine.PostProcessing;
using UnityEngine;

public class CameraSetter : MonoBehaviour
{
    public void Awake()
    {
        SetCameraSettings();
    }

    public void SetCameraSettings()
    {
        var cameraPostEffect = GetComponent<PostProcessingBehaviour>();

        // Instantiate clones the profile asset so the toggles below change only this camera's
        // copy, not the shared asset; a later call clones the current copy again.
        var profile = Instantiate(cameraPostEffect.profile);
        cameraPostEffect.profile = profile;

        ScriptableObject.CreateInstance("PostProcessingProfile");
        if (!GameSettings.gfx_aa)
        {
            profile.antialiasing.enabled = false;
        }
        else
        {
            profile.antialiasing.enabled = true;
        }
        if (!GameSettings.gfx_bloom)
        {        
            profile.bloom.enabled = false;
        }
        else
        {
            profile.bloom.enabled = true;
        }
        if (!GameSettings.gfx_ssr)
        {
            profile.screenSpaceReflection.enabled = false;
        }
        else
        {
            profile.screenSpaceReflection.enabled = true;
        }
        if (!GameSettings.gfx_motion)
        {
            profile.motionBlur.enabled = false;
        }
        else
        {
            profile.motionBlur.enabled = true;
        }
        // Occlusion and sharpening are separate components, so they are enabled directly and
        // skipped when absent.
        if (GetComponent<AmplifyOcclusionEffect>())
        {
            if (!GameSettings.gfx_ssao)
            {
                GetComponent<AmplifyOcclusionEffect>().enabled = false;
            }
            else
            {
                GetComponent<AmplifyOcclusionEffect>().enabled = true;
            }
        }
        if(GetComponent<PrismSharpen>())
        {
            GetComponent<PrismSharpen>().enabled = GameSettings.gfx_sharpness;
        }

    }
}
