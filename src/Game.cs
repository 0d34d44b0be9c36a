using System.Collections.Generic;

// The running game's systems that the quest checks read; powerManager holds the power networks.
public class Game
{
    public static Game instance { get; } = new Game();

    public PowerManager powerManager = new PowerManager();

    public class PowerManager
    {
        public List<PowerNet> networks = new List<PowerNet>();
        public Dictionary<PoweredMachineID, PowerSupply> machineSupplies = new Dictionary<PoweredMachineID, PowerSupply>();

        // Null for a machine on no network.
        public PowerSupply GetMachineSupply(PoweredMachineID machine)
        {
            machineSupplies.TryGetValue(machine, out PowerSupply supply);
            return supply;
        }

        public List<PowerNet> GetAllNetworks()
        {
            return networks;
        }
    }
}
