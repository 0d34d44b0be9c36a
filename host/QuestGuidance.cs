// The start's quest guidance: the trigger zones TutorialDefines names (StartCave, a protection zone
// around the start; SmelterBay, a player trigger zone with a box collider, beside it), a tutorial tip
// and a quest signal with its HUD marker for each quest of the line, the quest icon database with the
// HUD's quest tracker as the element a quest highlight points at, and the quest system's highlight
// canvas and edge indicator, seen through the player's camera.
using System.Collections.Generic;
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

        var hud = new GameObject("QuestHUD").AddComponent<Canvas>();
        var line = quests.tutorialDefines.questData;
        // Each quest's tip shows while it is current (the first two only inside their zone) and goes
        // once it is completed; its signal stands at the quest's goal (the ore deposit, the bay, the
        // blast door) and shows its marker meanwhile.
        Guide(hud, line[0], cave, new Vector3(0f, 0f, -20f));
        Guide(hud, line[1], bay, bay.transform.position);
        Guide(hud, line[2], null, new Vector3(-25f, -8f, 60f));

        player.cam.gameObject.AddComponent<FLPCameraController>().ProjectileCamera = player.cam;
        var icons = new GameObject("QuestIconDatabase").AddComponent<QuestIconDatabase>();
        icons._indicatorPrefab = WorldTools.Prefab<QuestIndicatorAnimator>("QuestIndicator");
        icons._highlightList.Add(WorldTools.Child<RectTransform>(hud.transform, "QuestTracker"));
        quests._highlightCanvas = new GameObject("QuestHighlight").AddComponent<Canvas>();
        quests._highlightCanvas.worldCamera = player.cam;
        quests._highlightScrollRect = WorldTools.Child<RectTransform>(quests._highlightCanvas.transform, "EdgeIndicator");
        quests._highlightScrollRect.gameObject.SetActive(false);
    }

    static void Guide(Canvas hud, QuestData quest, PlayerTriggerZone zone, Vector3 goal)
    {
        var tip = new GameObject("Tip " + quest.title).AddComponent<TutorialTip>();
        tip.transform.position = zone ? zone.transform.position : goal;
        tip.groups = new List<CanvasGroup> { WorldTools.Child<CanvasGroup>(tip.transform, "Panel") };
        tip.useTriggerZone = zone != null;
        tip.triggerZone = zone;
        tip.useQuestActive = true;
        tip.quest = quest;
        tip.destroyOnQuestCompletion = true;
        tip.destroyQuest = quest;

        var signal = new GameObject("Signal " + quest.title).AddComponent<QuestSignal>();
        signal.transform.position = goal;
        signal.quest = quest;
        signal.hudMarker = WorldTools.Child(hud.transform, "Marker " + quest.title);
        signal.hudMarker.SetActive(false);
    }
}
