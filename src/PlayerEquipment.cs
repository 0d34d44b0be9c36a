using UnityEngine;

/// <summary>
/// What the player has equipped: the tool in hand and the helmet light.
/// </summary>
public class PlayerEquipment : MonoBehaviour
{
    public class HelmetLight
    {
        public class EquippedLight
        {
            public bool IsActive;
        }

        public EquippedLight equippedHelmetLight = new EquippedLight();
        // Switched off for a while (by a tool); UpdateMode turns it back on.
        public bool tempOff;

        public void UpdateMode(bool on)
        {
            tempOff = false;
            equippedHelmetLight.IsActive = on;
        }

        public void ConvertToTempOff()
        {
            tempOff = true;
            equippedHelmetLight.IsActive = false;
        }
    }

    public bool isOn;
    public Transform EquipmentBasePosition;
    public HelmetLight helmetLight = new HelmetLight();
    public Equipment current;

    // The transferable id (resource id) in the player's selected toolbar slot; false, and an id no
    // resource has, when the slot is empty.
    public static bool TryGetTransferableInSlot(out ushort transferable)
    {
        var toolbar = Player.instance.toolbar;
        var resource = toolbar.GetSlot(toolbar.selectedIndex).resource;
        transferable = resource != null ? (ushort)resource.uniqueID : ushort.MaxValue;
        return resource != null;
    }

    public Equipment GetCurrent()
    {
        return current;
    }

    // The tool in hand runs each frame.
    void Update()
    {
        if (current != null && current.isActive)
            current.OnUpdate();
    }
}
