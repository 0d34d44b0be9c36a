using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where players can (re)spawn, and the scans made this round. Respawn locations add themselves
/// while enabled.
/// </summary>
public class StartOfRoundState
{
    static StartOfRoundState _instance;

    public static StartOfRoundState Instance
    {
        get
        {
            if (_instance == null)
                _instance = new StartOfRoundState();
            return _instance;
        }
    }

    public List<RespawnLocation> respawnLocations = new List<RespawnLocation>();
    public int scannedItemCount;

    public void OnPlayerScannedItem()
    {
        scannedItemCount++;
    }

    /// <summary>
    /// The location standing for the resource with this id, or null.
    /// </summary>
    public RespawnLocation FindRespawnLocation(int resourceId)
    {
        foreach (var location in respawnLocations)
        {
            if (location.resource != null && location.resource.uniqueID == resourceId)
                return location;
        }
        return null;
    }

    public RespawnLocation GetClosestRespawnLocation(Vector3 position)
    {
        RespawnLocation closest = null;
        var best = float.MaxValue;
        foreach (var location in respawnLocations)
        {
            var distance = (location.transform.position - position).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                closest = location;
            }
        }
        return closest;
    }
}
