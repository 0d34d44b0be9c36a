using System;

// Marks a string field that holds a trigger-zone tag (one of TutorialDefines.triggerZoneTags).
[AttributeUsage(AttributeTargets.Field)]
public class TriggerZoneTagAttribute : Attribute
{
}
