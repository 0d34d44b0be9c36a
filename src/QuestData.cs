/*
 * A quest asset that holds display data, rewards, UI highlight settings and two lists of
 * progression conditions: one to start the quest and one to finish it. Init runs Setup on every
 * condition. EvaluateStartCondition and EvaluateEndCondition combine logical and plain conditions
 * into one answer, and the progress helpers read the first integer condition among the end
 * conditions. At runtime a copy can be filled from the quest database through QueryQuestData,
 * CopyFrom or ResetData, and its status is asked of PlayerQuestSystem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "New Quest Data", menuName = "Quest System/Quest Data")]
public class QuestData : UniqueIdScriptableObject
{
    [Header("Data")]
    public string title;
    public string category;
    public Sprite sprite;

    [NonSerialized]
    [TextArea]
    public string displayText;
    public string displayTextHash;

    [SerializeField] public List<Reward> _reward;

    public string achievementId;
    public int partialAchievementInterval;

    public KeyItemData grantKeyItemOnStart;
    public KeyItemData consumeKeyItemOnEnd;
    public QuestTag questTag;

    [Tooltip("Whether the quest progress is shown in the UI - this only applies to quests which actually have progress")]
    public bool showQuestProgressInTheUI = true;

    [Serializable]
    public class QuestUIHighlight
    {
        public EUIHighlightType Type;
        [Tooltip("Which menu to show - top bar as well as carousel menu navigation arrows.\n"
            + "Only works if Type = Open Menu")]
        public QuestStatusAction.QuestMenus MenuToOpen;
        [Tooltip("Which resource to highlight in the Crafting menu.\n"
            + "Only works if Type = Crafting Recipe")]
        public ResourceInfo RecipeToHighlight;
        [Tooltip("Which node to highlight in the Tech Tree.\n"
            + "Only works if Type = Tech Tree Item")]
        public Unlock TechTreeToHighlight;
        [Tooltip("Which button prompt to highlight in the HUD (above the toolbar).\n"
            + "Please see the prefab \"Button Mappings\" for valid names.\n"
            + "Only works if Type = Button Prompt")]
        public string ButtonPrompt;
        [Tooltip("Only show the button prompt if the player is currently building any of these machines.\n"
            + "If empty the highlight will always show (as long as the button is visible).\n"
            + "Only works if Type = Button Prompt")]
        public List<BuilderInfo> ButtonPromptBuildCondition;
    }

    public enum EUIHighlightType
    {
        None,
        OpenMenu,
        CraftingRecipe,
        TechTreeItem,
        ButtonPrompt,
    }
    [Header("UI Highlighting")]
    public QuestUIHighlight uiHighlight;
    public List<Reward> reward {
        get {
            return _reward;
        }
    }

    /// <summary>
    /// Despite the name, this is true whenever at least one reward is listed; a null list counts as
    /// none.
    /// </summary>
    public bool isAchievement {
        get {
            return _reward != null && _reward.Count > 0;
        }
    }

    [Header("Conditions")]
    [SerializeReference]
    [SerializeField] public List<ProgressionCondition> _startConditions;
    /// <summary>
    /// Creates an empty list on first access if the serialized field is null, so callers never see
    /// null.
    /// </summary>
    public List<ProgressionCondition> startConditions {
        get {
            if (_startConditions == null) {
                _startConditions = new List<ProgressionCondition>();
            }

            return _startConditions;
        }
    }

    /// <summary>
    /// Returns the first SimpleIfCondition among the start conditions, or null when there is none.
    /// </summary>
    public ProgressionCondition mainStartCondition {
        get {
            return _startConditions.FirstOrDefault(x => x is SimpleIfCondition);
        }
    }

    /// <summary>
    /// True when any plain (SimpleIfCondition) start condition cares about the menu; other kinds of
    /// condition are skipped.
    /// </summary>
    public bool CaresAboutMenu(QuestStatusAction.QuestMenus menu) {
        return _startConditions.Where(x => {
            var simple = x as SimpleIfCondition;
            if (simple == null) {
                return false;
            }
            return simple.CaresAboutMenu(menu);
        }).Any();
    }

    [SerializeReference]
    [SerializeField] public List<ProgressionCondition> _endConditions;
    public List<ProgressionCondition> endConditions {
        get {
            if (_endConditions == null) {
                _endConditions = new List<ProgressionCondition>();
            }

            return _endConditions;
        }
    }

    public ProgressionCondition mainEndCondition {
        get {
            return _endConditions.FirstOrDefault(x => x is SimpleIfCondition);
        }
    }

    [Space(10)]
    [Header("Dialogue")]
    public NarrativeEntryData startDialogue;
    public NarrativeEntryData endDialogue;

    [Header("Cutscene")]
    public Cutscene startCutscene;
    public Cutscene endCutscene;

    [Header("Databank")]
    public DatabankEntryData startDatabankEntry;
    public DatabankEntryData endDatabankEntry;

    [Header("Music")]
    public FMODUnity.EventReference startMusic;
    public FMODUnity.EventReference endMusic;

    /// <summary>
    /// Goes through the properties, so null lists are replaced by empty ones before Setup runs on
    /// each condition.
    /// </summary>
    public void Init() {
        startConditions.ForEach(x => x.Setup());
        endConditions.ForEach(x => x.Setup());
    }

    /// <summary>
    /// The logical conditions act as an OR group and the rest as an AND group. The quest may start
    /// when at least one non-dormant logical condition is true (or there are none) and every plain
    /// condition is non-dormant and true. An empty list yields true. Example: [logical false,
    /// logical true, plain true] gives true, while [logical false, plain true] gives false.
    /// </summary>
    public bool EvaluateStartCondition() {
        bool containsLogicalCondition = false;
        bool foundTrueLogical = false;

        foreach (var condition in _startConditions) {
            // Once a logical condition is true, the remaining logical conditions are no longer
            // evaluated.
            if (condition is LogicalCondition && !foundTrueLogical) {
                containsLogicalCondition = true;

                // A dormant logical condition still marks the list as having logical conditions,
                // but it can never satisfy the group.
                if (!condition.dormant && condition.Evaluate(_startConditions)) {
                    foundTrueLogical = true;
                }
            }
        }

        foreach (var condition in _startConditions) {
            if (condition is LogicalCondition) {
                continue;
            }

            // A list of only logical conditions is judged by the return below.
            if (containsLogicalCondition && !foundTrueLogical) {
                return false;
            }

            // Returns at the first failing plain condition, so later ones are not evaluated; each
            // condition receives the whole list for context.
            if (condition.dormant || !condition.Evaluate(_startConditions)) {
                return false;
            }
        }

        return !containsLogicalCondition || foundTrueLogical;
    }

    /// <summary>
    /// Same rules as EvaluateStartCondition, applied to the end conditions through the property, so
    /// a null list becomes empty and yields true.
    /// </summary>
    public bool EvaluateEndCondition() {
        bool containsLogicalCondition = false;
        bool foundTrueLogical = false;

        foreach (var condition in endConditions) {
            if (condition is LogicalCondition && !foundTrueLogical) {
                containsLogicalCondition = true;

                if (!condition.dormant && condition.Evaluate(endConditions)) {
                    foundTrueLogical = true;
                }
            }
        }

        foreach (var condition in endConditions) {
            if (condition is LogicalCondition) {
                continue;
            }

            if (containsLogicalCondition && !foundTrueLogical) {
                return false;
            }

            if (condition.dormant || !condition.Evaluate(endConditions)) {
                return false;
            }
        }

        return !containsLogicalCondition || foundTrueLogical;
    }

    /// <summary>
    /// True when the end conditions contain any ConditionInt, which is the same condition that
    /// EvaluateProgress and EvaluateProgressFraction read.
    /// </summary>
    public bool ShowProgressBar() {
        var cond = endConditions.FirstOrDefault(x => x is ConditionInt);
        return cond != null;
    }

    /// <summary>
    /// Only the first ConditionInt counts; when there is none, progress is 0.
    /// </summary>
    public float EvaluateProgress() {
        var cond = endConditions.FirstOrDefault(x => x is ConditionInt);

        if (cond != null) {
            return (cond as ConditionInt).Progress();
        }

        return 0.0f;
    }

    public void EvaluateProgressFraction(out int amount, out int target) {
        var cond = endConditions.FirstOrDefault(x => x is ConditionInt);

        if (cond != null) {
            (cond as ConditionInt).EvaluateProgressFraction(out amount, out target);
            return;
        }
        // Without an integer condition the fraction is 0 of 1, so target is never zero on this
        // path.
        amount = 0;
        target = 1;
    }

    /// <summary>
    /// Spaces become underscores, so a title of "Find the Key" gives "Find_the_Key".
    /// </summary>
    public override string ToString() {
        return title.Replace(" ", "_");
    }

    public string GetDisplayText() {
        return displayText;
    }

    /// <summary>
    /// Quest ids are places in the quest database. A runtime copy made by QueryQuestData knows its
    /// place; an asset has -1 and is looked up.
    /// </summary>
    [NonSerialized]
    public int databaseId = -1;

    /// <summary>
    /// Not serialized, so it holds only what SetLastCheckpoint sets during the session or what
    /// CopyFrom copies from another instance.
    /// </summary>
    [NonSerialized]
    public int lastCheckpointId;

    /// <summary>
    /// Fills this quest from entry id of the quest database; the promise resolves with this quest.
    /// </summary>
    public RSG.IPromise<QuestData> QueryQuestData(int id) {
        // A new promise wraps the database query so that callers receive this instance, filled in,
        // rather than the database entry; a failed query rejects it with the same exception.
        var promise = new RSG.Promise<QuestData>();
        Database<QuestData>.Query(id).Then(data => {
            CopyFrom(data, id);
            promise.Resolve(this);
        }).Catch(e => promise.Reject(e));
        return promise;
    }

    /// <summary>
    /// Copies every field of the database entry (its own and its base classes') and its name.
    /// </summary>
    public void CopyFrom(QuestData data, int id) {
        // DeclaredOnly, combined with the walk up the hierarchy, copies each field exactly once,
        // from QuestData up to the last type before ScriptableObject. This includes non-serialized
        // fields such as displayText, databaseId and lastCheckpointId. Reference fields such as
        // the condition lists end up pointing at the same objects as data's.
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        for (Type type = typeof(QuestData); type != typeof(ScriptableObject); type = type.BaseType) {
            foreach (var field in type.GetFields(flags)) {
                field.SetValue(this, field.GetValue(data));
            }
        }
        // name is a property of UnityEngine.Object, not a field the walk reaches. databaseId is
        // set after the loop because the loop copied data's own value over it.
        name = data.name;
        databaseId = id;
    }

    /// <summary>
    /// Back to the database entry's state.
    /// </summary>
    public void ResetData(int id) {
        // Loads the whole database and copies entry id over this instance.
        CopyFrom(Database<QuestData>.Load()[id], id);
    }

    /// <summary>
    /// Hides the base GetId; the id returned is this quest's index in PlayerQuestDatabase, not
    /// databaseId.
    /// </summary>
    public new int GetId() {
        return PlayerQuestDatabase.instance.GetQuestDataIndex(this);
    }

    public string GetQuestName() {
        return title;
    }

    /// <summary>
    /// Start conditions followed by end conditions, concatenated lazily on each enumeration.
    /// </summary>
    public IEnumerable<ProgressionCondition> objectives {
        get {
            return startConditions.Concat(endConditions);
        }
    }

    public void SetLastCheckpoint(int checkpointId) {
        lastCheckpointId = checkpointId;
    }

    public void StartQuest() {
        Debug.Log("Quest started: " + title);
        Init();
    }

    /// <summary>
    /// A quest that was already active (from a save) is set up again.
    /// </summary>
    public void RestartQuest() {
        Init();
    }

    public void CompleteQuest() {
        Debug.Log("Quest completed: " + title);
    }

    public bool ChecksHaveBeenCompleted() {
        return EvaluateEndCondition();
    }

    /// <summary>
    /// The status the quest system holds for this quest; Unstarted when there is no quest system.
    /// </summary>
    public QuestProgressionCondition.QuestStatus GetQuestStatus() {
        var questSystem = PlayerQuestSystem.instance;
        if (questSystem == null) {
            return QuestProgressionCondition.QuestStatus.Unstarted;
        }
        // Completed is checked before active, so a quest the system reports as both counts as
        // Completed.
        if (questSystem.IsQuestCompleted(this)) {
            return QuestProgressionCondition.QuestStatus.Completed;
        }
        if (questSystem.IsQuestActive(this)) {
            return QuestProgressionCondition.QuestStatus.Active;
        }
        return QuestProgressionCondition.QuestStatus.Unstarted;
    }

    public bool isCurrent {
        get {
            return GetQuestStatus() == QuestProgressionCondition.QuestStatus.Active;
        }
    }

    public bool isCompleted {
        get {
            return GetQuestStatus() == QuestProgressionCondition.QuestStatus.Completed;
        }
    }
}
