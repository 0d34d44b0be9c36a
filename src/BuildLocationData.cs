using System.Collections.Generic;
using UnityEngine;

// The local player's travel records: sky hook distance and the depot pairs linked by transit friending.
public class BuildLocationData
{
    public static BuildLocationData instance { get; } = new BuildLocationData();

    public LocalInfo localInfo = new LocalInfo();

    public class LocalInfo
    {
        public float skyhookDistanceTraveled;
        public List<Vector3Int> transitFriendingOnePos = new List<Vector3Int>();
        public List<Vector3Int> transitFriendingTwoPos = new List<Vector3Int>();
    }
}
