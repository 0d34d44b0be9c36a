using Mirror;
using UnityEngine;

// Base of the hand-held tools (terrain manipulator, replace tool, scanner, ...). The player's
// equipment system calls OnUpdate each frame on the tool in hand.
public class Equipment : MonoBehaviour
{
    // PreUse: put away or not yet switched on; Idle: on but not in use; InUse: in use.
    public enum EState
    {
        PreUse,
        Idle,
        InUse
    }

    // Keeps the states a tool pushes for its holder's animation; "ghost" states are the copies
    // shown to other players.
    public class StateController
    {
        public int currentMode;
        public object currentPayload;
        public int ghostMode;
        public object ghostPayload;

        public void PushState(int mode, object payload)
        {
            currentMode = mode;
            currentPayload = payload;
        }

        public void PushGhostState(int mode, object payload)
        {
            ghostMode = mode;
            ghostPayload = payload;
        }
    }

    public Player _player;

    public PlayerStats _stats;

    public StateController controller = new StateController();

    // The animation/use mode this tool pushes to its controller.
    public int mode;

    public EState State { get; set; }

    public float deltaTime;

    public bool _sharedSize;

    public bool _isInventoryMode;

    public bool _isInElevator;

    public bool _isDisabled;

    // Hand pose data kept from before the tool was switched on.
    public object _prevGloveIKData;

    // The recipe the crafting menu shows for this tool, if any.
    public object CurrentCraftingOption { get; set; }

    public bool isLocalPlayer => _player != null && _player.isLocalPlayer;

    public bool HasLocal => isLocalPlayer;

    public bool IsServer => NetworkServer.active;

    public bool IsClient => NetworkClient.active;

    public Player player => _player;

    // The item the tool needs in the inventory to work (stilts).
    public ResourceInfo _item;

    // Hand bones of a two-handed tool's model, found by these names.
    public Transform equippedHandL;
    public Transform equippedHandR;

    // Plays the tool's one-shot sounds.
    public FMODAudioSource audioSource;

    public const string SWING_EVENT = "event:/Tools/Shovel/Swing";
    public const string SWING_EVENT_DIRT = "event:/Tools/Shovel/SwingDirt";
    public const string IMPACT_SOUND = "event:/Tools/Shovel/Impact";

    // The digger that traces the shovel's hits.
    public PlayerDigger physicsDigger => GameLogic.instance.digger;

    // A tool is active while its object is shown in the player's hands.
    public virtual bool isActive => enabled && gameObject.activeInHierarchy;

    public virtual void Start()
    {
        if (_player == null)
            _player = GetComponentInParent<Player>() ?? Player.instance;

        _stats = Statics.PlayerStats;
    }

    public virtual void OnUpdate()
    {
    }

    // Keeps the tool at the hand position of its holder.
    public void UpdateViewGeometry()
    {
        if (_player == null || _player.equipment == null)
            return;

        var basePosition = _player.equipment.EquipmentBasePosition;

        if (basePosition != null)
            transform.SetPositionAndRotation(basePosition.position, basePosition.rotation);
    }
}
