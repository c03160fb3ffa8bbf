/*
 * Switches a set of lights on or off as colliders enter or leave this object's trigger. Depending
 * on the control flags, it toggles each Light component's enabled flag, its shadows, and the
 * specular highlight of any AlloyAreaLight on the same object. Setting offDefault starts the
 * lights in their off state.
 */
using UnityEngine;

public class LightShadowToggler : MonoBehaviour
{

    private AlloyAreaLight[] _aal;
    private bool[] _originalSpecularHighlight;


    [Header("How To Control Lights")]
    public bool controlShadows = true;
    public bool controlSpeculaHighlight = true;
    public Light[] lights;
    public bool controlGameObjectActive;
    public bool offDefault = false;

    void Awake()
    {
        // Both arrays line up with lights by index, and the original highlight settings are kept
        // so TurnOn can restore them.
        _aal = new AlloyAreaLight[lights.Length];
        _originalSpecularHighlight = new bool[lights.Length];
        int count = 0;

        foreach (Light light in lights)
        {
            _aal[count] = light.GetComponent<AlloyAreaLight>();
            if (_aal[count])
            {
                _originalSpecularHighlight[count] = _aal[count].HasSpecularHighlight;
            }
            count++;
        }


        if (offDefault)
        {
            TurnOff();
        }
    }

    // Toggle control.
    void OnTriggerEnter()
    {
        TurnOn();
    }


    void OnTriggerExit()
    {
        TurnOff();
    }

    void TurnOff()
    {
        int count = 0;
        //Set other lights off.
        foreach (Light light in lights)
        {
            if (controlGameObjectActive) { light.enabled = false; }
            // Turning off sets shadows to None, and TurnOn always sets them to Soft rather than to
            // each light's starting mode.
            if (controlShadows) { light.shadows = LightShadows.None; }
            if (controlSpeculaHighlight)
            {
                // The index advances only in this branch, which is the only place it is used.
                if (_aal[count]) { _aal[count].HasSpecularHighlight = false; }
                count++;
            }

        }
    }

    void TurnOn()
    {
        int count = 0;
        foreach (Light light in lights)
        {
            if (controlGameObjectActive) { light.enabled = true; }
            if (controlShadows) { light.shadows = LightShadows.Soft; }
            if (controlSpeculaHighlight)
            {
                // Restores each area light's highlight to the value recorded in Awake.
                if (_aal[count]) { _aal[count].HasSpecularHighlight = _originalSpecularHighlight[count]; }
                count++;
            }

        }
    }


    // Just a visualisation of lights when trigger selected.
    void OnDrawGizmosSelected()
    {
        // Draws the BoxCollider's world bounds as a translucent yellow cube; nothing is drawn when
        // there is no BoxCollider.
        BoxCollider cb = GetComponent<BoxCollider>();
        if (cb)
        {
            Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
            Gizmos.DrawCube(cb.bounds.center, cb.bounds.size);
        }
    }
}
