using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI screens that exist. A HUD adds itself to allUIs when it wakes; fullPlayerHUD is the
/// scene's reference to the player's HUD.
/// </summary>
public class UIState
{
    static UIState _instance;

    public static UIState Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UIState();
            return _instance;
        }
    }

    public List<MonoBehaviour> allUIs = new List<MonoBehaviour>();
    public HUD fullPlayerHUD;
}
