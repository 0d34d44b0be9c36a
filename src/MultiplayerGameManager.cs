using System.Collections.Generic;
using UnityEngine;

// The session's players as the quest code sees them. A session here has one local player, which is
// both the player whose quests update and the client's own player.
public class MultiplayerGameManager
{
    public static MultiplayerGameManager instance { get; } = new MultiplayerGameManager();

    public ClientPlayer localPlayer = new ClientPlayer();

    public ClientPlayer clientLocalPlayer => localPlayer;

    public ClientPlayer GetPlayerForQuestUpdate()
    {
        return localPlayer;
    }

    public ClientPlayer GetClientLocalPlayer()
    {
        return localPlayer;
    }

    public class ClientPlayer
    {
        public ClientStatic clientStatic = new ClientStatic();
        public ClientBuilder clientBuilder = new ClientBuilder();
        public PlayerInstance playerInstance = new PlayerInstance();
    }

    // The player's networked quest values, by plant.
    public class PlayerInstance
    {
        public Dictionary<ResourceInfo, int> questValues = new Dictionary<ResourceInfo, int>();

        public void SetQuestValue(ResourceInfo resource, int value)
        {
            questValues[resource] = value;
        }
    }

    public class ClientStatic
    {
        public ClientQuests quests = new ClientQuests();

        // The quest state is this client's own; with one local player there is nothing to hook up.
        public void RegisterOnLocalClientStatic()
        {
        }
    }

    // Progress of each quest marker, by marker tag.
    public class ClientQuests
    {
        public Dictionary<string, QuestMarkerProgress> questTracker = new Dictionary<string, QuestMarkerProgress>();
        public Dictionary<string, QuestMarkerProgress> scanTargetMaxCount = new Dictionary<string, QuestMarkerProgress>();
        public Dictionary<ResourceInfo, QuestMarkerProgress> growTargetPlantMaxCount = new Dictionary<ResourceInfo, QuestMarkerProgress>();

        public void ResetQuest(string tag)
        {
            if (questTracker.TryGetValue(tag, out QuestMarkerProgress marker) || scanTargetMaxCount.TryGetValue(tag, out marker))
            {
                marker.lastUpdatedId = 0;
                marker.current = 0;
            }
        }
    }

    public class QuestMarkerProgress
    {
        public int lastUpdatedId;
        public int max;
        public int current;
        public QuestState state;
        public bool progressUiDirty;
        // When the quest was first shown; float.MinValue until then.
        public bool opened;
        public float firstOpenedTime = float.MinValue;
    }

    public class ClientBuilder
    {
        // Places the tip in the world at the local player's position plus the offset.
        public TutorialTip OpenDialogueWindow(TutorialTip tipPrefab, Vector3 offset)
        {
            return Object.Instantiate(tipPrefab, Player.instance.transform.position + offset, Quaternion.identity);
        }
    }
}
