using UnityEngine;

// The zone's box and trigger directions, and the exclusion-zone view the power conditions read.
public partial class TriggerZone
{
    // Two opposite corners of the box in whole world cells.
    [System.Serializable]
    public class BoxColliderCoords {
        public Vector3Int frontTopRight;
        public Vector3Int backBottomLeft;
    }

    public BoxColliderCoords boxColliderCoords = new BoxColliderCoords();
    public Direction triggerDirection = Direction.All;

    // A tagged zone machines are kept out of; it has power when the quest system finds its box powered.
    public class ExclusionZone {
        public PlayerTriggerZone zone;

        public bool HasPower() {
            return PlayerQuestSystem.instance.HasPowerWithinTriggerBox(zone.zoneTag);
        }
    }
}
