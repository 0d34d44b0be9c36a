// Answers whether a machine was erased this frame, from the quest system's record; null info means any machine.
public class OnEraseMachineNowMachinePlacedEventController
{
    public static OnEraseMachineNowMachinePlacedEventController Instance { get; } = new OnEraseMachineNowMachinePlacedEventController();

    public bool CheckForMachine(BuilderInfo info)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        if (questSystem == null)
            return false;
        return info == null ? questSystem.machinesErasedThisFrame.Count > 0 : questSystem.HasErasedMachineThisFrame(info);
    }
}
