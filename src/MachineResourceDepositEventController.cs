// Answers whether resources were deposited into a machine type, from the quest system's deposit counts.
public class MachineResourceDepositEventController
{
    public static MachineResourceDepositEventController Instance { get; } = new MachineResourceDepositEventController();

    public bool CheckForResourceDeposition(MachineTypeEnum type, ResourceInfo info, int amount)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        return questSystem != null && questSystem.HasDepositedNumberOfResourcesIntoMachine(type, info, amount);
    }
}
