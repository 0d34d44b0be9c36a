using UnityEngine;

// Marks a string field that holds a snap layer name (one of SnapPointData's LAYER_ names).
public class SnapLayerAttribute : PropertyAttribute
{
}
