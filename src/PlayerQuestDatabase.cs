using System.Collections.Generic;

// The game's quests as numbered by the quest database (Database<QuestData>); quest ids are these numbers.
public class PlayerQuestDatabase
{
    public static PlayerQuestDatabase instance { get; } = new PlayerQuestDatabase();

    public int numberOfQuests
    {
        get { return Database<QuestData>.Load().Count; }
    }

    // A runtime copy made by QuestData.QueryQuestData knows its id; an asset is looked up. -1 if unknown.
    public int GetQuestDataIndex(QuestData quest)
    {
        if (quest.databaseId >= 0)
        {
            return quest.databaseId;
        }
        foreach (KeyValuePair<int, QuestData> pair in Database<QuestData>.Load())
        {
            if (pair.Value == quest)
            {
                return pair.Key;
            }
        }
        return -1;
    }
}
