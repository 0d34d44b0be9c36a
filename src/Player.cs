/*
 * Holds the local player's singleton and gathers references to its subsystems, cameras and
 * controllers so other code reaches them through one object. Awake registers the instance and
 * creates the cleanup list. Init then sets up unlock pools, toolbar, research and overlay mode in
 * that order, and DestroyPlayer tears down the objects registered for cleanup. Many read-only
 * properties are aliases: the static accessors i, localPlayer and WorldPosition all resolve
 * through the lazy instance lookup, and motor, localController and activeController all return the
 * same first-person controller.
 */
using System.Collections.Generic;
using GPUInstancer;
using Mirror;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using System;

public class Player : MonoBehaviour {
    /// <summary>
    /// Backing field for the singleton; Awake overwrites it, so the last Player to wake becomes the
    /// instance.
    /// </summary>
    public static Player _instance;
    public static Player instance {
        get {
            // Searches the scene only when nothing has registered yet; if that search also finds
            // nothing, the error is logged and null is returned, and the next access searches
            // again.
            if(_instance == null) {
                _instance = FindObjectOfType<Player>();

                if(_instance == null) {
                    Debug.LogError("Player instance not found, exiting");
                }
            }

            return _instance;
        }
    }

    public PlayerInteraction interaction;
    public PlayerData data;

    // Inventory non-resource data

    public PlayerInventory inventory {
        get {
            // Reads through data, so data must be assigned before any inventory access.
            return data.playerInventory;
        }
    }

    public PlayerCrafting crafting;
    public PlayerEquipment equipment;
    public PlayerAudio audio;
    public PlayerToolbar toolbar;
    public PlayerOmniseeker omniseeker;
    public Camera cam;
    public Camera drawOverCam;
    public PlayerFirstPersonController fpcontroller;
    public FirstPersonCameraController camController;
    public PlayerIK ik;

    public PlayerBuilder builder;
    public PlayerCheats cheats;
    public PlayerInspector inspector;
    public DJManager djManager;
    public OverlayModeManager overlayMode;

    [NonSerialized]
    public List<GameObject> toCleanupOnExit;

    public Transform uiParent;
    public Camera uiCamera;
    public MapCameraController mapCam;

    public Camera upgenMaskCam;
    public Camera upGradientCam;

    public Camera outlineCam;
    public Camera armsCam;

    public Camera stillCam;

    public OutlinePostProcess outlinePrePassCam;
    public AltInputHandler altPlayerInput;
    public NetworkedPlayer networkedPlayer;

    public void Awake() {
        // Registering in Awake lets components use Player.instance from their Start without a
        // scene search.
        _instance = this;
        // DestroyPlayer and any cleanup registration need this list, so Awake must have run first.
        toCleanupOnExit = new List<GameObject>();
    }

    public void Init() {
        // Init is not a Unity message, so it runs only when called explicitly; the four setup
        // calls run in this fixed order.
        data.unlockManager.InitUnlockPools();
        toolbar.Init();
        data.InitResearch();
        overlayMode.Init();
    }

    public void DestroyPlayer() {
        
        // Walks from the end, so objects are destroyed in reverse order of registration; entries
        // already destroyed elsewhere compare equal to null and are skipped.
        for (int i = toCleanupOnExit.Count - 1; i >= 0; i--) {
            GameObject o = toCleanupOnExit[i];

            if (o != null) {
                Destroy(o);
            }
        }

        // Clearing afterwards means a second call does nothing until new objects are registered.
        toCleanupOnExit.Clear();
    }

    // Rewired action ids of the tool buttons.
    public const int ACTION_EQUIPMENT_ONE = 0;
    public const int ACTION_EQUIPMENT_ONE_DUPLICATE = 1;
    public const int ACTION_SPECIAL = 2;
    public const int ACTION_MOLE_CHANGE_MODE = 3;
    public const int ACTION_MOLE_DOWN_ALTERNATE = 4;

    public static Player i => instance;
    public static Player localPlayer => instance;

    public Transform CameraTransform => cam.transform;

    public CraftingQueue CraftingQueue;

    // The local player's position.
    public static Vector3 WorldPosition => instance != null ? instance.transform.position : Vector3.zero;

    /// <summary>
    /// Searches the scene on every call and passes each active Player with its current position,
    /// not only the singleton.
    /// </summary>
    public static void IterateOverPlayers(Action<Player, Vector3> callback) {
        foreach (var player in FindObjectsOfType<Player>()) {
            callback(player, player.transform.position);
        }
    }

    public bool inputEnabled = true;
    public bool IsCharacterMenuOpen;
    public bool autoRotateThisFrame;
    public bool godmode;
    public Transform localEquipmentPose;
    // Height the stilts raise the player by; 0 without stilts.
    public float stiltHeight;

    // The dig and impact effects of the player's tools.
    [Serializable]
    public class FireFx
    {
        public ParticleSystem rubbleImpactParticles;
        public ParticleSystem dirtTopParticles;
        public ParticleSystem dirtSideParticles;
    }

    public FireFx fireFx = new FireFx();

    // A notice shown to the player; the last one is kept (nothing is drawn).
    public string lastMessage;

    public void Message(string text) {
        lastMessage = text;
    }
    public LookDetector lookDetector;

    /// <summary>
    /// Looks up Rewired player 0 on every access rather than caching it.
    /// </summary>
    public Rewired.Player input => Rewired.ReInput.players.GetPlayer(0);
    public FirstPersonCameraController localCamController => camController;
    // The first-person controller moves the player; the tools refresh it through these names.
    public PlayerFirstPersonController motor => fpcontroller;
    public PlayerFirstPersonController localController => fpcontroller;
    public PlayerFirstPersonController activeController => fpcontroller;
    public Vector3 velocity => fpcontroller != null ? fpcontroller.velocity : Vector3.zero;
    public PlayerNetworked photonView => networkedPlayer;
    /// <summary>
    /// With a networked component the answer comes from it; without one, this Player counts as
    /// local only when it is the registered singleton.
    /// </summary>
    public bool isLocalPlayer => networkedPlayer != null ? networkedPlayer.isLocalPlayer : this == _instance;
    /// <summary>
    /// Null while GameLogic has no instance.
    /// </summary>
    public GridManager voxelManager => GameLogic.instance != null ? GameLogic.instance.gridManager : null;
    public GameSettings prefGlobal => GameSettings.Instance;

    // Where hologram distances are measured from: the player's eye.
    public Vector3 GetHologramOrigin() {
        // Uses the camera's position when a camera is assigned, otherwise the player's own
        // transform.
        return cam != null ? cam.transform.position : transform.position;
    }
}
