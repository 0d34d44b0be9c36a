/// <summary>
/// Facts about this build; the changelist comes from GameDefines.sourceControlData.
/// </summary>
public class BuildState
{
    public static BuildState Instance { get; } = new BuildState();

    // 0 when the game data has no source-control version.
    public int changelistNumber
    {
        get
        {
            var data = GameDefines.instance.sourceControlData;
            return data != null ? data.changelistNumber : 0;
        }
    }
}
