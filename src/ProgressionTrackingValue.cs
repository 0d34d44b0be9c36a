// World statistics the progression tracks.
public enum ProgressionTrackingValue
{
    NumberOfCaveEntrancesBroken,
}
