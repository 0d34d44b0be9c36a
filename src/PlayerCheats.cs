/*
 * Hosts the cheat console and the flags and modes that cheats toggle. Start hides the terminal,
 * registers its built-in commands by issuing help, hooks custom bundle commands and restores
 * command history from PlayerPrefs; OnDestroy unhooks both handlers and writes the history back. A
 * typed line that matches a bundle name grants that bundle's resources and unlocks. The rest keeps
 * state that other components read or register with: debug flags, free-camera switching,
 * static-object lists by category, and a cached set of scroll views that can be disabled together.
 */
using System;
using System.Collections.Generic;
using CommandTerminal;
using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlayerCheats : MonoBehaviour {
    [SerializeField]
    public Terminal cheatsTerminal;
    [SerializeField]
    public List<CheatBundle> customCheats;

    /// <summary>
    /// A named set of resources and unlocks granted together when its name is typed into the
    /// console.
    /// </summary>
    [Serializable]
    public class CheatBundle {
        [Serializable]
        public class ResourceBundle {
            public ResourceInfo resourceInfo;
            public int numResources;
        }

        [Tooltip("Can be used in the cheats console")]
        public string name;
        public List<ResourceBundle> resources;
        public List<Unlock> unlocks;
    }

    public List<CheatBundle> CheatBundles {
        get {
            return customCheats;
        }
    }

    public bool isConsoleOpen = false;

    /// <summary>
    /// Prefer this property to the field: the setter also shows or hides the terminal object, and
    /// assigning the current value returns early without touching it.
    /// </summary>
    public bool IsCheatConsoleOpen {
        get {
            return isConsoleOpen;
        }
        
        set {
            if(isConsoleOpen == value)
                return;

            isConsoleOpen = value;
            cheatsTerminal.gameObject.SetActive(value);
        }
    }

    [NonSerialized]
    public bool showMultiplayerDebugInfo;

    [NonSerialized]
    public bool infiniteCrafting;

    [NonSerialized]
    public bool hideMachineLights;

    [NonSerialized]
    public bool hideMachineParticles;

    [NonSerialized]
    public bool ultraPickaxe;

    /// <summary>
    /// MAX_NUM_MODES comes after the real modes, so its value (4 here) equals their count.
    /// </summary>
    public enum MachineVisualsUpdateMode {
        Normal,
        NoGPUI,
        NoVisualsUpdates,
        ForceStaticUpdates,
        MAX_NUM_MODES
    }

    public enum OverrideMode {
        None,
        ForceOn,
        ForceOff
    }

    [NonSerialized]
    public MachineVisualsUpdateMode machineVisualsUpdateMode;

    [NonSerialized]
    public bool disableStreamedGpuiProps;

    [NonSerialized]
    public bool disableStreamedRenderers;

    [NonSerialized]
    public bool disableStreamedLights;

    [NonSerialized]
    public bool disableStreamedColliders;

    [NonSerialized]
    public bool disableProductionTerminalDeco;

    [NonSerialized]
    public bool disableFacilityStaticObjects;

    [NonSerialized]
    public bool disableWaterfalls;

    [NonSerialized]
    public bool disableWater;

    [NonSerialized]
    public bool slowRailrunner;

    [NonSerialized]
    public float flySlowdown = 1.0f;

    public enum VoxelandVisibilityMode {
        Normal,
        UseOcclusionAndFrustrumCulling,
        HideAllChunks,
        MAX_NUM_MODES
    }

    [NonSerialized]
    public VoxelandVisibilityMode disableVoxelandVisibility;

    [NonSerialized]
    public bool disableVoxelandVisibilityChange;
    
    public enum ScrollRectMode {
        Normal,
        DisableAll,
        MAX_NUM_MODES
    }

    [NonSerialized]
    public ScrollRectMode disableScrollRects;

    public enum FreeCameraMode
    {
        Normal,
        Free,
        ScriptedAnimation
    }
    [NonSerialized]
    public FreeCameraMode freeCameraMode = FreeCameraMode.Normal;

    [NonSerialized]
    public bool maxPower;

    [NonSerialized]
    public float simSpeed = 1.0f;

    public PreScriptedCamSequence[] preScriptedSequences;

    [NonSerialized]
    public bool showDebugCoords;

    [NonSerialized]
    public bool fasterMole;

    [NonSerialized]
    public bool useLookInputSmoothing;

    [NonSerialized]
    public bool disableEncumbrance;

    [NonSerialized]
    public bool fastAutoSave;

    public bool hasGrabbedScrollRects;

    public void Awake() {
    }

    // Start is called before the first frame update
    public void Start() {
        // The handler is subscribed before the terminal is deactivated; deactivating here does not
        // change isConsoleOpen, which starts false to match.
        cheatsTerminal.OnOpenessChanged += CheatsTerminal_OnOpenessChanged;
        cheatsTerminal.gameObject.SetActive(false);

        // Get available commands
        BuiltinCommands builtinCommands;
        
        // Issuing help is how the terminal's built-in command set is obtained; it is added to the
        // shell only when TryGetBuiltinCommands succeeds.
        if(cheatsTerminal.IssueCommand("help").TryGetBuiltinCommands(out builtinCommands)) {
            // Initialize Command Shell
            Terminal.Shell.AddCommands(builtinCommands);
        }

        // Add custom commands
        cheatsTerminal.Terminal_OnSubmitText += HandleCustomCommand;
        // History is restored after the handlers are in place; OnDestroy saves it again.
        LoadTerminalHistoryFromPlayerPrefs();
    }

    public void OnDestroy() {
        // Unsubscribing mirrors Start so the terminal no longer calls into a destroyed component,
        // and the history save is the counterpart of the load in Start.
        cheatsTerminal.OnOpenessChanged -= CheatsTerminal_OnOpenessChanged;
        cheatsTerminal.Terminal_OnSubmitText -= HandleCustomCommand;
        SaveTerminalHistoryToPlayerPrefs();
    }

    /// <summary>
    /// A submitted line that names a custom cheat bundle gives its resources and unlocks; any other
    /// line is left to the shell.
    /// </summary>
    public bool HandleCustomCommand(string text) {
        foreach (var bundle in customCheats) {
            // Names match ignoring case with invariant culture, so "Starter" and "STARTER" pick
            // the same bundle; when names repeat, the first match in the list wins.
            if (!string.Equals(bundle.name, text, StringComparison.InvariantCultureIgnoreCase))
                continue;

            // Each resource is added by its ResourceInfo's uniqueID with the configured count.
            foreach (var res in bundle.resources)
                PlayerInventory.Instance.AddResourceToInventory(res.resourceInfo.uniqueID, res.numResources);

            foreach (var unlock in bundle.unlocks)
                TechTreeState.Instance.ActivateUnlock(unlock);

            Terminal.Shell.Log("Gave cheat bundle {0}", bundle.name);
            // Returns true for the first matching bundle; false is returned only when no bundle
            // name matched.
            return true;
        }

        return false;
    }

    
    // Update is called once per frame
    public void Update() {
    }

    public List<DeactivateStaticObjects> facilityObjectsToDeactivate;

    public List<DeactivateStaticObjects> prodTermObjectsToDeactivate;

    public List<DeactivateStaticObjects> waterObjectsToDeactivate;

    public ScrollRect[] scrollRects;

    /// <summary>
    /// Sorts a registering object into the list for its category; any other category value adds it
    /// nowhere, and registering the same object twice adds it twice.
    /// </summary>
    public void SubscribeToCheat(DeactivateStaticObjects.CheatSubscription cheatSubscription,
        DeactivateStaticObjects obj) {
        switch (cheatSubscription) {
            case DeactivateStaticObjects.CheatSubscription.Facility:
                facilityObjectsToDeactivate.Add(obj);
                break;
            case DeactivateStaticObjects.CheatSubscription.ProductionTerminal:
                prodTermObjectsToDeactivate.Add(obj);
                break;
            case DeactivateStaticObjects.CheatSubscription.Water:
                waterObjectsToDeactivate.Add(obj);
                break;
        }
    }

    public void ToggleFreeCameraMode(bool tryTeleport) {
        // Switches Normal to Free and Free back to Normal; ScriptedAnimation is left unchanged
        // here, and only SetFreeCameraMode or the public field changes it.
        switch (freeCameraMode) {
            case FreeCameraMode.Normal:
                freeCameraMode = FreeCameraMode.Free;
                Debug.Log("camera freed");

                if (tryTeleport) {
                    RaycastHit outHit;

                    // Casts up to 999 units along the camera's forward direction and moves the
                    // player to the hit point; with no hit the player stays where it is.
                    if (Physics.Raycast(Player.instance.cam.transform.position, Player.instance.cam.transform.forward,
                        out outHit, 999f)) {
                        Player.instance.transform.position = outHit.point;
                    }
                }

                break;
            case FreeCameraMode.ScriptedAnimation:
                break;
            case FreeCameraMode.Free:
                freeCameraMode = FreeCameraMode.Normal;
                Debug.Log("camera reset");
                break;
            default:
                break;
        }
    }

    public void SetFreeCameraMode(FreeCameraMode newMode)
    {
        freeCameraMode = newMode;
    }

    /// <summary>
    /// FindObjectsOfType returns only active ScrollRects, and the result is cached, so views
    /// created or activated later are missed until this is called again.
    /// </summary>
    public void FindAllScrollRects() {
        scrollRects = FindObjectsOfType<ScrollRect>();
        hasGrabbedScrollRects = true;
    }

    public void SetAllScrollRects(ScrollRectMode scrollRectMode) {
        if (!hasGrabbedScrollRects) {
            FindAllScrollRects();
        }

        // Every mode except DisableAll, including MAX_NUM_MODES, enables the views.
        bool b = scrollRectMode != ScrollRectMode.DisableAll;

        foreach (var scrollRect in scrollRects) {
            scrollRect.enabled = b;
        }
    }

    public void CheatsTerminal_OnOpenessChanged(bool isOpen) {
        // Opening focuses the input field so typing goes straight to the console; closing
        // deactivates the field.
        if(isOpen) {
            cheatsTerminal.Input.InputField.Select();
        }
        else {
            cheatsTerminal.Input.InputField.DeactivateInputField();
        }
    }

    public const string HISTORY_DELIMITER = "|~|";
    public const string HISTORY_PREFS_KEY = "cheatsHistory";
    public const string TERMINAL_FIRST_USE_PREFS_KEY = "terminalUsedBefore";

    /// <summary>
    /// Serializes the terminal history into a string delimited by '|~|' and saves it to the player's prefs
    /// </summary>
    public void SaveTerminalHistoryToPlayerPrefs() {
        // Entries are joined with HISTORY_DELIMITER, so an entry that itself contains "|~|" comes
        // back split into several entries on load.
        string serializedHistory = string.Join(HISTORY_DELIMITER, Terminal.History.SavedHistory);

        PlayerPrefs.SetString(HISTORY_PREFS_KEY, serializedHistory);
    }

    /// <summary>
    /// Loads serialized cheats history from the player's prefs and populates the Cheat Terminal's history collection
    /// </summary>
    public void LoadTerminalHistoryFromPlayerPrefs() {
        if (PlayerPrefs.HasKey(HISTORY_PREFS_KEY)) {
            string serializedHistory = PlayerPrefs.GetString(HISTORY_PREFS_KEY);
            // RemoveEmptyEntries drops empty pieces: "a|~||~|b" yields "a" and "b", and an empty
            // saved string yields nothing.
            string[] historyArr = serializedHistory.Split(new string[]{HISTORY_DELIMITER}, StringSplitOptions.RemoveEmptyEntries);

            // Populate the terminal's history buffer
            for (int i = 0; i < historyArr.Length; ++i)
                Terminal.History.Push(historyArr[i]);
        }
    }
}
