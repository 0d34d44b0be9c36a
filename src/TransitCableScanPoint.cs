using UnityEngine;

// Marks a transit cable piece in the world and the cable it belongs to.
public class TransitCableScanPoint : MonoBehaviour
{
    public TransitCable myCable;

    public class TransitCable
    {
        public bool friending;
        public CableTip tipA = new CableTip();
        public CableTip tipB = new CableTip();

        // earlyOut when the cable does not link two friending depots.
        public void FriendingValue(out bool earlyOut)
        {
            earlyOut = !friending;
        }
    }

    // One end of a cable and the depot it plugs into, if any.
    public class CableTip
    {
        public Vector3 Position;
        public bool hasDepot;
        public TransitDepotInstance depot;

        public bool ContainerHasMachineType(MachineTypeEnum type)
        {
            return type == MachineTypeEnum.TransitDepot && hasDepot;
        }

        public void GetContainerMachineType(MachineTypeEnum type, out TransitDepotInstance found)
        {
            found = depot;
        }
    }
}
