/*
 * CompassUI holds compass, GPS and depth settings, scene references and runtime waypoint state as
 * public fields, with no behaviour of its own. WaypointUI groups the text, image and transform
 * references of one on-screen waypoint and writes its name, sprite and rounded distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompassUI : MonoBehaviour
{
    [Header("Compass Properties")]
    public float degreesToDistance;
    public float waypointFadeoffDistance;

    [Header("GPS Properties")]
    public float metersPerLongLatLine;
    public float waterLevelHeight;
    [Space(10)]
    public Vector3 originNCoordinates;
    public Vector3 originWCoordinates;

    [Header("Local Assigns")]
    public Canvas myCanvas;
    public CanvasGroup canvasGroup;
    public RectTransform topLevelRect;
    public RectTransform compassTransform;
    public RectTransform waypointContainerTransform;
    [Space(10)]
    public CompassWaypoint compassWaypointPrefab;
    [Space(10)]
    public TMPro.TextMeshProUGUI depthText;
    public float depthOffset;
    public float angleOffset;

    [Header("Runtime Variables")]
    public List<CompassWaypoint> waypoints;
    /// <summary>
    /// Unity does not serialize a Dictionary, so this stays null until code assigns it.
    /// </summary>
    public Dictionary<uint, CompassWaypoint> playerWaypoints;
    public float originNDegrees;
    public float originWDegrees;
    public float timeToAdd;
    public string updateNamesMatching;
}

[System.Serializable]
public class WaypointUI
{
    public TMPro.TextMeshProUGUI nameText;
    public TMPro.TextMeshProUGUI distanceText;
    public UnityEngine.UI.Image img;
    public RectTransform rectTransform;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Name and sprite are always written together; CompassWaypoint.Init writes the name alone when
    /// it has no sprite.
    /// </summary>
    public void Set(string name, Sprite sprite)
    {
        nameText.text = name;
        img.sprite = sprite;
    }

    public void UpdateDistance(float distance)
    {
        // Rounds to one decimal: 12.345 becomes 123.45, rounds to 123, then 12.3, shown as
        // "12.3m"; the "0.##" format prints 4.0 as "4m".
        float roundedDistance = Mathf.Round(distance * 10) * 0.1f;
        distanceText.text = roundedDistance.ToString("0.##") + "m";
    }
}
