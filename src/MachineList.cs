using System.Collections.Generic;

/// <summary>
/// State shared by all machine lists keyed by T.
/// </summary>
public static class MachineList<T>
{
    public static SharedListData typedList = new SharedListData();

    public class SharedListData
    {
        /// <summary>
        /// Machine types shown on the map, built by the first list that needs it; null until then.
        /// </summary>
        public List<int> sharedMapMachineTypes;
    }
}
