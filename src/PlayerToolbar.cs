using System;
using UnityEngine;

/// <summary>
/// The player's toolbar wheel: a fixed number of slots, each holding a resource or nothing, and
/// the selected slot.
/// </summary>
public class PlayerToolbar : MonoBehaviour
{
    [Serializable]
    public class Slot
    {
        public ResourceInfo resource;
    }

    public int maxSlots = 10;
    public int selectedIndex;

    [NonSerialized]
    public Slot[] slots = new Slot[0];

    public void Init()
    {
        slots = new Slot[maxSlots];
        for (var i = 0; i < maxSlots; i++)
            slots[i] = new Slot();
        selectedIndex = 0;
    }

    public Slot GetSlot(int index)
    {
        return slots[index];
    }

    /// <summary>
    /// Puts the resource with this id into the slot; an unknown id or slot index changes nothing.
    /// </summary>
    public void RequestAddToSlot(int index, int resId)
    {
        var info = ResourceInfo.Get(resId);
        if (info == null || index < 0 || index >= slots.Length)
            return;

        slots[index].resource = info;
    }

    public void ClearSlot(int index)
    {
        slots[index].resource = null;
    }

    public void ClearAllHeldToolSlots()
    {
        for (var i = 0; i < slots.Length; i++)
            ClearSlot(i);
    }

    // The wheel's widgets would redraw from the slots here; nothing is drawn in this build.
    public void UpdateStateVisible()
    {
    }

    // The wheel's add buttons would be re-enabled here; there are none in this build.
    public void RefreshAddInteractions()
    {
    }
}
