/// <summary>
/// Global upgrades; TechTreeState.upgradeValues holds one value per member.
/// </summary>
public enum UpgradeType
{
    CrankDuration,
    AssemblerSpeed
}
