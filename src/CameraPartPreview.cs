/*
 * Shows one inventory part at a time in a preview. StartRender destroys any previous part, fetches
 * the new object from GameInventory, centers it under Spawn on the Invisible layer, applies its
 * condition and places the preview camera. Update then spins Spawn every frame.
 */
using OrbCreationExtensions;
using UnityEngine;

public class CameraPartPreview : MonoBehaviour
{
    private bool canOrbit = false;
    private GameObject RenderedPart = null;
    [SerializeField]
    private GameObject CameraRenderPart;
    [SerializeField]
    private Transform Spawn;

    [SerializeField]
    private float partRotateSpeed = 2f;

    /// <summary>
    /// Returns null, showing nothing, when the inventory has no object for the ID; body items keep
    /// their rotation.
    /// </summary>
    public GameObject StartRender(NewInventoryItem item)
    {
        if (RenderedPart != null)
        {
            Destroy(RenderedPart);
        }
        RenderedPart = GameInventory.Get().GetGO2(item.ID);
        if(RenderedPart == null)
            return null;

        RenderedPart.transform.position = new Vector3(0, 0, 0);

        if (!GameInventory.Get().GetItemProperty(item.ID).IsBody)
        {
            RenderedPart.transform.rotation = Quaternion.identity;
        }
        // Position is zero here, so this shifts the object by minus its bounds center: a center of
        // (0, 1, 0.5) leaves it at (0, -1, -0.5).
        RenderedPart.transform.position += (RenderedPart.transform.position - RenderedPart.GetWorldBounds().center);
        RenderedPart.transform.SetParent(Spawn, true);
        CameraRenderPart.SetActive(true);
        GameObjectExtension.SetLayerRecursively(RenderedPart, "Invisible");
        UpdatePartCondition(item.Condition);
        float objectSizeMagnitud = RenderedPart.GetWorldBounds().size.magnitude;
        // The camera sits on the -Z side at 1.5 times the bounds diagonal, so a diagonal of 2 puts
        // it 3 units back.
        CameraRenderPart.transform.position = RenderedPart.GetWorldBounds().center - new Vector3(0, 0, objectSizeMagnitud * 1.5f);
        canOrbit = true;

        return RenderedPart;
    }

    public void StopRender()
    {
        if(RenderedPart == null)
            return;
        Destroy(RenderedPart);
        CameraRenderPart.SetActive(false);
    }

    public void Update()
    {
        Orbit();
    }

    public void UpdatePartCondition(float condition)
    {
        if (RenderedPart != null && RenderedPart.GetComponent<PartScript>() != null)
        {
            RenderedPart.GetComponent<PartScript>().SetForInventory(true);
            RenderedPart.GetComponent<PartScript>().SetCondition(condition);
        }
    }

    public void Orbit()
    {
        if (canOrbit && RenderedPart != null)
        {
            // A fixed turn per frame, not scaled by frame time, so the spin speed follows the
            // frame rate.
            Spawn.transform.Rotate(Vector3.up * partRotateSpeed);
        }
    }

    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    #region Singleton

    private static CameraPartPreview m_instance = null;

    /// <summary>
    /// Searches the scene when no instance is cached.
    /// </summary>
    public static CameraPartPreview Get()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<CameraPartPreview>();
        }

        return m_instance;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    #endregion
}
