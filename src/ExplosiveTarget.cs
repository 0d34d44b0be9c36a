/// <summary>
/// What an explosive is aimed at; each kind scales a target's hit points differently.
/// </summary>
public enum ExplosiveTarget
{
    Machine,
    MachineWithRadiusCheck
}
