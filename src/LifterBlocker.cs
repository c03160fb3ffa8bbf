/*
 * Counts distinct colliders inside this trigger, with a set making sure repeated enter or exit
 * events never count twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifterBlocker : MonoBehaviour
{
    public int objectsInside;

    private readonly HashSet<Collider> collidersInside = new HashSet<Collider>();

    void Awake()
    {
        objectsInside = 0;
    }

    void FixedUpdate()
    {
        // Colliders that are destroyed, disabled or deactivated are purged every physics step, and
        // the number RemoveWhere returns is subtracted from the count.
        objectsInside -= collidersInside.RemoveWhere(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
    }

    void OnTriggerEnter(Collider other)
    {
        if (collidersInside.Add(other))
        {
            objectsInside++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (collidersInside.Remove(other))
        {
            objectsInside--;
        }
    }
}
