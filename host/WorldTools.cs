// The start's world props and tools: the prop streamer with the props of Resources/Props.json, an
// ore deposit, the player's look detector and the player's world tools (children of the player),
// with their serialized fields filled as the game's scene holds them.
using PropStreaming;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Add builds the props, one ore deposit and five player tools. Prefab, Child and Tool are also
/// what TerrainTool uses to build its parts.
/// </summary>
public static class WorldTools
{
    /// <summary>
    /// The order is prop manager, then ore deposit, then the player's look detector and fire
    /// effects, then the tools, each made a child of the player through Tool.
    /// </summary>
    public static void Add(GameDefines gd, Player player)
    {
        var propObject = new GameObject("PropManager");
        // Inactive while its fields are filled, so that Awake sees them, as when Unity loads a scene.
        propObject.SetActive(false);
        var props = propObject.AddComponent<PropManager>();
        // Resources.Load returns null when no SpawnDataCollection is found at Resources/Props,
        // which leaves a one-element array holding null.
        props.registeredSpawnDataCollections = new[] { Resources.Load<SpawnDataCollection>("Props") };
        props.frobRange = 96f;
        props.audioRange = 64f;
        props.startBoxPoolCount = 4;
        props.startAudioSourcePoolCount = 2;
        // Both pools put their objects under the PropManager object. The box frob template comes
        // from Prefab, so it is inactive, and it gets its BoxCollider next.
        props.frobManager = new FrobManager { boxFrobPrefab = Prefab<Frobbable>("BoxFrob"), boxFrobPoolXfm = propObject.transform };
        props.frobManager.boxFrobPrefab.gameObject.AddComponent<BoxCollider>();
        props.audioSourceManager = new AudioSourceManager { audioSourcePrefab = Prefab<StreamedAudioSource>("StreamedAudioSource"), audioSourcePoolXfm = propObject.transform };
        propObject.SetActive(true);

        var deposit = new GameObject("OreDeposit").AddComponent<OreDeposit>();
        deposit._type = gd.resources.Find(r => r.name == "IronOre");
        // Placed 20 units back along z, on the opposite side of the origin from the ground
        // TerrainTool builds at z 204 and beyond.
        deposit.transform.position = new Vector3(0f, 0f, -20f);
        deposit.ps = Child<ParticleSystem>(deposit.transform, "Glow");
        deposit.particleSystems = new System.Collections.Generic.List<ParticleSystem> { Child<ParticleSystem>(deposit.transform, "PingA"), Child<ParticleSystem>(deposit.transform, "PingB") };
        // The two ping systems start inactive, while Glow, held as ps, stays active.
        deposit.particleSystems.ForEach(ps => ps.gameObject.SetActive(false));
        deposit.duration = 3f;

        player.lookDetector = player.gameObject.AddComponent<LookDetector>();
        // These fire effects are children of the player itself, not of a tool.
        player.fireFx.rubbleImpactParticles = Child<ParticleSystem>(player.transform, "RubbleImpact");
        player.fireFx.dirtTopParticles = Child<ParticleSystem>(player.transform, "DirtTop");
        player.fireFx.dirtSideParticles = Child<ParticleSystem>(player.transform, "DirtSide");

        var scanner = Tool<Scanner>(player, "Scanner");
        scanner._range = 20f;
        scanner.progressText = Child<TextMeshProUGUI>(scanner.transform, "ProgressText");
        scanner.fillBar = Child<Image>(scanner.transform, "FillBar");
        scanner.mask = Child<CanvasGroup>(scanner.transform, "HUD");
        scanner.scannerActive = scanner.gameObject.AddComponent<FMODAudioSource>();
        scanner.scannerProgress = scanner.gameObject.AddComponent<FMODAudioSource>();

        var shovel = Tool<Shovel>(player, "Shovel");
        shovel.range = 3f;
        shovel.audioSource = shovel.gameObject.AddComponent<FMODAudioSource>();

        var stilts = Tool<Stilts>(player, "Stilts");
        stilts._item = gd.resources.Find(r => r.name == "Stilts");
        stilts._stiltHeight = 2f;

        // These two tools need nothing beyond their player, so their results are not kept.
        Tool<SonarMap>(player, "SonarMap");
        Tool<ResourceRadar>(player, "ResourceRadar");
    }

    /// <summary>
    /// The object is made inactive and unparented, so the component's Awake waits until the caller
    /// activates it; until then the object serves as a template to fill in.
    /// </summary>
    internal static T Prefab<T>(string name) where T : Component
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab.AddComponent<T>();
    }

    internal static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// With a null parent the object stays at the root. SetParent with worldPositionStays false
    /// keeps the child's local position, rotation and scale at their defaults relative to the
    /// parent.
    /// </summary>
    internal static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// T is limited to Equipment so that _player can be set, and the tool object sits under the
    /// player's transform.
    /// </summary>
    internal static T Tool<T>(Player player, string name) where T : Equipment
    {
        var tool = Child<T>(player.transform, name);
        tool._player = player;
        return tool;
    }
}
