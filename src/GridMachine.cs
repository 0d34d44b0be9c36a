// A machine standing in a cell of the machine grid: its power network and, for planters, its plant.
public class GridMachine
{
    public PowerNetwork network;
    public ResourceInfo plantToGrow;
    public ProductionLog ex = new ProductionLog();

    public bool HasAttachedNetwork()
    {
        return network != null;
    }

    public PowerNetwork GetPowerNetwork()
    {
        return network;
    }

    public class PowerNetwork
    {
        public float totalUsablePower;
        public float totalUsableCapacity;
    }

    // What the machine has produced; a quest reading it logs the new amount once.
    public class ProductionLog
    {
        public int produced;
        public int logged;

        // True when there was something new to log.
        public bool LogResourceProductionAdditively()
        {
            bool changed = produced != logged;
            logged = produced;
            return changed;
        }
    }
}
