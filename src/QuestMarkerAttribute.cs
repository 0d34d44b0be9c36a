using System;

// Marks a string field that holds a quest-marker tag (one of TutorialDefines.questMarkers).
[AttributeUsage(AttributeTargets.Field)]
public class QuestMarkerAttribute : Attribute
{
}
