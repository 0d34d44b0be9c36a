using System.Collections.Generic;
using UnityEngine;

// The high-voltage cables laid in the world, their pole points, and the game data's cable zones.
public class HighVoltageCableController
{
    public static HighVoltageCableController Instance { get; } = new HighVoltageCableController();

    public ZoneData gameDataTriggerZones = new ZoneData();

    public List<HighVoltageCableInstance> cables = new List<HighVoltageCableInstance>();

    // Pole points of each cable, by cable id.
    public Dictionary<int, List<PowerNodePoint>> polePoints = new Dictionary<int, List<PowerNodePoint>>();

    // The cables with an end in the zone.
    public List<HighVoltageCableInstance> GetAllCables(int zoneIndex)
    {
        var zone = gameDataTriggerZones.triggerZones[zoneIndex];
        return cables.FindAll(cable => {
            zone.WithinZone(cable.startPos, cable.endPos, out bool startIn, out bool endIn);
            return startIn || endIn;
        });
    }

    public ref HighVoltageCableInstance GetInstance(int cableId)
    {
        var all = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(cables);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].cableId == cableId)
                return ref all[i];
        }
        throw new KeyNotFoundException("No high-voltage cable " + cableId);
    }

    public PowerNodePoint GetPowerNodePointIndex(int cableId, int index)
    {
        return polePoints[cableId][index];
    }

    public class PowerNodePoint
    {
        public Vector3 position;
    }

    public class ZoneData
    {
        public List<CableZone> triggerZones = new List<CableZone>();
    }

    // A zone of the map, in the horizontal plane, from a height upward.
    public class CableZone
    {
        public int arrayIndex;
        public Vector3 heightOffsetPosition;
        public ZoneRect rect = new ZoneRect();

        public void WithinZone(Vector3 start, Vector3 end, out bool startIn, out bool endIn)
        {
            startIn = rect.Contains(start.x, start.y, start.z);
            endIn = rect.Contains(end.x, end.y, end.z);
        }
    }

    public class ZoneRect
    {
        public Vector3 min;
        public Vector3 max;

        public bool Contains(float x, float y, float z)
        {
            return TriggerZoneUpdater.PlayerWithinBounds(new Vector3(x, y, z), min, max);
        }
    }
}
