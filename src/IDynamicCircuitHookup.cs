// A machine hooked to a gate's circuit, which can tell whether it gets all the power it needs.
public interface IDynamicCircuitHookup
{
    bool HasFullPower();
}
