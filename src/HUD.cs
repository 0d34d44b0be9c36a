using UnityEngine;

/// <summary>
/// The heads-up display; toggling shows or hides its object.
/// </summary>
public class HUD : MonoBehaviour
{
    public void Awake()
    {
        UIState.Instance.allUIs.Add(this);
    }

    public void OnDestroy()
    {
        UIState.Instance.allUIs.Remove(this);
    }

    // The scene's HUD becomes the player's full HUD.
    public void Init()
    {
        UIState.Instance.fullPlayerHUD = this;
    }

    public void ToggleHUD()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
