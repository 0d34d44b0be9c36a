using System.Collections.Generic;
using UnityEngine;

// A built transit cable and its spawned pieces in the world.
public class TransitCableElement
{
    public Vector3 position;
    public List<Transform> instances = new List<Transform>();

    public bool IsStateActive()
    {
        return instances.Count > 0;
    }

    public Transform GetFirstActiveInstance()
    {
        return instances.Find(t => t.gameObject.activeInHierarchy);
    }
}
