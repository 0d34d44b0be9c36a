using UnityEngine;
using UnityEngine.UI;

// One slot of the planter's seed grid.
public class SeedGridSlotUIComponent : MonoBehaviour
{
    public Image iconRenderer;
}
