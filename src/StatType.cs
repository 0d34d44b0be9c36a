// Player stats that upgrades raise.
public enum StatType
{
    MoleHeatCapacity,
    Heat_Cooldown_Time_Multi,
    DuvalRange,
    ShovelStrength,
    StiltsMaxStiltHeight,
    StiltsRaiseSpeed,
    StiltsCloseThreshold,
    StiltsFarThreshold
}
