using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One save: per machine type, the list of built machines (indexed by (int)MachineTypeEnum).
/// </summary>
[Serializable]
public class SaveState
{
    public List<BuildableSaveData>[] MachineLists;

    public SaveState()
    {
        MachineLists = new List<BuildableSaveData>[Enum.GetValues(typeof(MachineTypeEnum)).Length];
        for (int i = 0; i < MachineLists.Length; i++)
            MachineLists[i] = new List<BuildableSaveData>();
    }

    /// <summary>
    /// The quest progress of a save: active, completed and shown quests, their start and finish
    /// times, machines built over the game's lifetime, and the dialogue log and queue.
    /// </summary>
    [Serializable]
    public class QuestTrackingSaveInfo
    {
        public List<int> questIds = new List<int>();
        public List<int> completedQuestsIds = new List<int>();
        public List<int> shownQuests = new List<int>();
        public SerializableDictionary<int, int> lifetimeMachinesBuilt = new SerializableDictionary<int, int>();
        public SerializableDictionary<int, int> questStartTimestamps = new SerializableDictionary<int, int>();
        public SerializableDictionary<int, int> questFinishTimestamps = new SerializableDictionary<int, int>();
        public DialogueSaveInfo dialogueSaveInfo = new DialogueSaveInfo();
    }

    [Serializable]
    public class DialogueSaveInfo
    {
        public List<SerializableVector3Int> dialogueLogEntries = new List<SerializableVector3Int>();
        public List<int> dialogueQueueEntries = new List<int>();
    }

    /// <summary>
    /// A saved machine; indexInArray is its list slot, -1 for an empty slot kept as a placeholder.
    /// </summary>
    [Serializable]
    public class BuildableSaveData
    {
        public int indexInArray;
        public MachineTypeEnum typeEnum;
        public int id;
        public Vector3Int position;
        public int yaw;
        /// <summary>
        /// A machine type's own state (a belt's shape and items), as its definition writes it.
        /// </summary>
        public string extraData;
    }
}
