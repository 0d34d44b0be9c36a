// The start's quest guidance: the trigger zones TutorialDefines names (StartCave, a protection zone
// around the start; SmelterBay, a player trigger zone with a box collider, beside it).
using UnityEngine;

public static class QuestGuidance
{
    public static void Add(PlayerQuestSystem quests, Player player)
    {
        var cave = new GameObject("StartCave").AddComponent<ProtectionZone>();
        cave.zoneTag = "StartCave";
        cave.boxColliderCoords.backBottomLeft = new Vector3Int(-6, -2, -6);
        cave.boxColliderCoords.frontTopRight = new Vector3Int(6, 6, 6);
        var bay = new GameObject("SmelterBay").AddComponent<PlayerTriggerZone>();
        bay.zoneTag = "SmelterBay";
        bay.boxColliderCoords.backBottomLeft = new Vector3Int(7, -5, -5);
        bay.boxColliderCoords.frontTopRight = new Vector3Int(17, 5, 5);
        bay.transform.position = new Vector3(12f, 0f, 0f);
        bay.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
        bay.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }
}
