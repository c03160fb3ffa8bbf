/*
 * Resize scales this object's Y and Z from blend shape 0, so weight 50 gives 1.5 with the
 * defaults, while X stays at minScale and keeps its mirrored sign.
 */
using UnityEngine;

public class CapSize : MonoBehaviour
{
    public SkinnedMeshRenderer skinRenderer;
    public float minScale = 1f;
    public float maxScale = 2f;

    public void Resize()
    {
        float targetValue = skinRenderer.GetBlendShapeWeight(0) * 0.01f;

        float scaleValue = Mathf.Lerp(minScale, maxScale, targetValue);

        int scaler = transform.localScale.x >= 0 ? 1 : -1;

        transform.localScale = new Vector3(minScale * scaler, scaleValue, scaleValue);
    }
}
