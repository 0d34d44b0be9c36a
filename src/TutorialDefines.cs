/*
 * A settings asset loaded from Resources that lists tutorial quests, trigger zone tags and quest
 * marker names; each list is created empty on first access if it is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial Defines", menuName = "Defines/Tutorial Defines")]
public class TutorialDefines : ScriptableObject
{
    [SerializeField] public List<QuestData> _questData;
    public List<QuestData> questData {
        get {
            if (_questData == null) {
                _questData = new List<QuestData>();
            }
            return _questData;
        }
    }

    [SerializeField] public List<string> _triggerZoneTags;
    public List<string> triggerZoneTags {
        get {
            if (_triggerZoneTags == null) {
                _triggerZoneTags = new List<string>();
            }
            return _triggerZoneTags;
        }
    }

    [SerializeField] public List<string> _questMarkers;
    public List<string> questMarkers {
        get {
            if (_questMarkers == null) {
                _questMarkers = new List<string>();
            }
            return _questMarkers;
        }
    }

	public IEnumerable<Type> allProgressionConditions;

    /// <summary>
    /// Searches the instances returned by ReflectionUtil for one whose runtime type has exactly
    /// this simple name, without a namespace; no match gives null.
    /// </summary>
    public ProgressionCondition GetProgressionConditionFromTypeName(string typeName) {
		Type type;
		return ReflectionUtil.AllImplementationsOf<ProgressionCondition>(out type).Find((x) => x.GetType().Name == typeName);
	}

    public static TutorialDefines _instance;
    public static TutorialDefines instance {
        get {
            // Loads from Resources under the class name on first access, and again whenever the
            // cached object is null by Unity's rules, such as after it has been destroyed.
            if (_instance == null) {
                _instance = Resources.Load<TutorialDefines>(nameof(TutorialDefines));
            }
            return _instance;
        }
    }
}
