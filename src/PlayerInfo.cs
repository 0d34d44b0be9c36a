using System.Collections.Generic;

// What the quest conditions read about a player: cores against the cost of the research tried,
// resources held, research in progress, key items and generated power.
public class PlayerInfo
{
    static PlayerInfo local = new PlayerInfo();

    public static PlayerInfo FindLocalPlayerInfo()
    {
        return local;
    }

    // Cores of every kind the player holds.
    public int cores
    {
        get
        {
            return Inventory.GetItemCount(CoreResources.HCD) + Inventory.GetItemCount(CoreResources.QCD)
                + Inventory.GetItemCount(CoreResources.CCD) + Inventory.GetItemCount(CoreResources.HCL);
        }
    }

    // Cores the research the player last tried needs.
    public int cost;

    public float wattage;

    // Unlocks the player has started researching, by id.
    public Dictionary<int, Unlock> unlocks = new Dictionary<int, Unlock>();

    public Dictionary<ResourceInfo, int> resources
    {
        get
        {
            var held = new Dictionary<ResourceInfo, int>();
            foreach (var res in ResourceInfo.allResources)
                held[res] = Inventory.GetItemCount(res.id);
            return held;
        }
    }

    public KeyItemCounts inventory = new KeyItemCounts();

    public class KeyItemCounts
    {
        public int this[KeyItemData keyItem] => keyItem != null && keyItem.Int ? 1 : 0;
    }
}
