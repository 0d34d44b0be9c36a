// Answers whether a machine was erased this frame inside the tagged trigger boxes, from the quest system's record.
public class OnEraseMachineWithinTriggerBoxMachinePlacedEventController
{
    public static OnEraseMachineWithinTriggerBoxMachinePlacedEventController Instance { get; } = new OnEraseMachineWithinTriggerBoxMachinePlacedEventController();

    public bool CheckForMachine(BuilderInfo info, string tag)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        return questSystem != null && questSystem.HasErasedMachineWithinTriggerBox(info, tag);
    }
}
