// A gate-based machine (the door machines of the gated areas): its bloom, its state and the gate it serves.
public class BaseMachine
{
    public enum MachineState
    {
        Off,
        Ready,
    }

    // Stands for a ref that names no gate machine.
    public static readonly BaseMachine none = new BaseMachine();

    public GenericMachineInstanceRef machineRef;
    public BloomType bloomType;
    public MachineState machineState;
    public CircuitAssignment MyCircuitAssignment;
    public GateConfigurationHolder MyGateConfigurationHolder;

    public class CircuitAssignment
    {
        public GatedDoorConfiguration DoorConfiguration;
    }

    public class GateConfigurationHolder
    {
        public GatedDoorConfiguration config;

        public GatedDoorConfiguration GetGateConfig()
        {
            return config;
        }
    }
}
