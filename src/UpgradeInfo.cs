/// <summary>
/// A unique-id data asset that names the UpgradeType it applies to.
/// </summary>
public class UpgradeInfo : UniqueIdScriptableObject
{
    public UpgradeType upgradeType;
}
