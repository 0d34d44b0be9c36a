using System.Collections.Generic;

// The world's machine tables the quest conditions look through, by grid index.
public static class StaticLibrary
{
    public static GridLists MachineTypeGrid = new GridLists();

    public static List<TransitDepotInstance> TransitDepotInstanceGrid = new List<TransitDepotInstance>();

    public static class Inserters
    {
        public static List<InserterInstance> networkInserterGrid = new List<InserterInstance>();
    }

    public static class Axles
    {
        public static Dictionary<uint, List<AxleInstance>> axleLookupDictionary = new Dictionary<uint, List<AxleInstance>>();
    }

    public static class PowerGenerators
    {
        public static List<WaterWheelInstance> waterWheels = new List<WaterWheelInstance>();
        public static List<PowerGeneratorInstance> generators = new List<PowerGeneratorInstance>();
        // Axle networks by the grid index of the generator or water wheel driving them.
        public static Dictionary<int, List<uint>> activeAxlesLookup = new Dictionary<int, List<uint>>();
        public static Dictionary<int, List<uint>> waterWheelAxleConnections = new Dictionary<int, List<uint>>();
        public static List<uint> voltageSteppers = new List<uint>();
        public static List<VoltageStepperInstance> voltageSteppersTypeLookup = new List<VoltageStepperInstance>();
    }
}
