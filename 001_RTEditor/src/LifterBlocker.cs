using UnityEngine;

/// <summary>
/// Every collider entering adds one and every collider leaving removes one; zero means the zone is
/// empty.
/// </summary>
public class LifterBlocker : MonoBehaviour
{
    public int objectsInside;

    void Awake()
    {
        objectsInside = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        objectsInside++;
    }

    void OnTriggerExit(Collider other)
    {
        objectsInside--;
    }
}
