using UnityEngine;

// The tool hotbar on the HUD.
public class PlayerHotbar : MonoBehaviour
{
    public static PlayerHotbar Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    // Brings the hotbar back, e.g. when a tool mode is cancelled.
    public void HotbarActivate()
    {
        gameObject.SetActive(true);
    }

    // Re-reads the held tool's stats for the hotbar; nothing is drawn here.
    public void UpdateStats()
    {
    }
}
