/// <summary>
/// A machine as streamed in for display and highlighting.
/// </summary>
public interface IStreamedMachineInstance
{
    GenericMachineInstanceRef GenericInstance { get; }

    StreamedMachineInstance.MachinePlacement machine { get; }

    UnityEngine.BoundsInt machineInfo { get; }

    StreamedMachineInstance streamingInstance { get; }

    void ResetMachineHighlight(bool immediate);
}
