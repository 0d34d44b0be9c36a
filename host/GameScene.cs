// The start's scene: creates the objects the game's scene would hold, fills their serialized fields
// and calls the game's own start-up, as Unity does when it loads the scene.
using System.Collections.Generic;
using CommandTerminal;
using UnityEngine;

public class GameScene
{
    public const float FrameTime = 1f / 60f;

    public GameDefines gameDefines;
    public GameLogic gameLogic;
    public Player player;
    public PlayerCheats cheats;
    public Terminal terminal;
    public PlayerQuestSystem questSystem;
    public UIManager ui;

    public static GameScene Load()
    {
        var scene = new GameScene();
        var gd = scene.gameDefines = Resources.Load<GameDefines>("GameDefines");
        GameDefines._instance = gd;
        gd.InitRuntimeData();
        // The smelter lookup clears the others first, so it is set up before them.
        gd.SetupSmelterRecipeDictionary();
        gd.SetupRecipeRequirementLookup();
        gd.SetupSpeakerInfoLookup();
        gd.SetupCraftingTypeLookup();
        gd.SetupFrequencyInfoLookup();

        var logicObject = new GameObject("GameLogic");
        var logic = scene.gameLogic = logicObject.AddComponent<GameLogic>();
        logic.gameDefines = gd;
        logic.gridManager = logicObject.AddComponent<GridManager>();
        logic.digger = logicObject.AddComponent<PlayerDigger>();
        logic.questSystem = scene.questSystem = logicObject.AddComponent<PlayerQuestSystem>();
        scene.questSystem._highlightedQuest = -1;
        scene.questSystem._tutorialDefines = TutorialDefines.instance;
        logic.ResetGameState();

        var terminalObject = new GameObject("CheatsTerminal");
        scene.terminal = terminalObject.AddComponent<Terminal>();

        var playerObject = new GameObject("Player");
        var data = playerObject.AddComponent<PlayerData>();
        data.playerInventory = playerObject.AddComponent<PlayerInventory>();
        var networked = playerObject.AddComponent<PlayerNetworked>();
        networked.username = "Host";
        networked.isHost = true;
        var cheats = scene.cheats = playerObject.AddComponent<PlayerCheats>();
        cheats.cheatsTerminal = scene.terminal;
        cheats.customCheats = new List<PlayerCheats.CheatBundle> { StarterBundle(gd) };
        var player = scene.player = playerObject.AddComponent<Player>();
        player.data = data;
        player.toolbar = playerObject.AddComponent<PlayerToolbar>();
        player.overlayMode = playerObject.AddComponent<OverlayModeManager>();
        player.equipment = playerObject.AddComponent<PlayerEquipment>();
        player.networkedPlayer = networked;
        player.cheats = cheats;
        player.cam = new GameObject("PlayerCamera").AddComponent<Camera>();
        player.cam.transform.SetParent(playerObject.transform, false);
        player.cam.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        player.Init();

        // The UI (UIManager, its canvases and menus, carousel, compass) and the player's sounds and look input.
        scene.ui = SceneUI.Build(new GameObject("HUD").AddComponent<HUD>());
        SceneUI.AddPlayerAudioAndInput(player);
        // The inventory page in the inventory tab, the chest screen, the crafting queue and build cursor HUD.
        InventoryScreens.Add(player, scene.ui);
        // The tech tree tab of the carousel.
        TechTreePage.Add(UIReferences.instance.CarouselUI.transform);
        var music = new GameObject("Music").AddComponent<WwiseMusicManager>();
        music.songEvents.AddRange(new[] { "event:/Music/Lima Theme", "event:/Music/Victor Theme" });
        AddRespawnLocation(gd, "P_RespawnPoint", new Vector3(0f, 2f, 0f));
        AddRespawnLocation(gd, "Crowbar", new Vector3(40f, 0f, 12f));
        AddRespawnLocation(gd, "BlastDoor", new Vector3(-25f, -8f, 60f));
        new GameObject("Fabricator").AddComponent<FabricatorTech>().craftable = gd.unlocks[1];
        new GameObject("FabricatorRNA").AddComponent<FabricatorTechRNA>().craftable = gd.unlocks[4];
        // The prop streamer and its props, an ore deposit, and the player's world tools.
        WorldTools.Add(gd, player);
        // The voxel terrain and the terrain manipulator, in the player's hand.
        TerrainTool.Add(gd, player);
        // The machine lists, ticked each frame.
        new GameObject("MachineManager").AddComponent<MachineManager>();
        // Belts: the item visuals' manager, the belt prefab and the belt placement tool.
        Belts.Add();
        // The machine placement tool, which the machines' definitions choose.
        PBuilderManager.instance.MachineInstanceBuilder = new MachineInstanceDefaultBuilder();
        // The replace tool (a player child), its HUD and the HUD parts it reports to.
        Replacing.Add(player);
        // The trigger zones, the quests' tips and signals, and the quest highlight.
        QuestGuidance.Add(scene.questSystem, player);

        // First frame: the scene's Start messages run (the console registers its builtins and hides).
        EngineLoop.Step(FrameTime);
        cheats.IsCheatConsoleOpen = true;
        return scene;
    }

    static PlayerCheats.CheatBundle StarterBundle(GameDefines gd)
    {
        var bundle = new PlayerCheats.CheatBundle { name = "starter", resources = new List<PlayerCheats.CheatBundle.ResourceBundle>(), unlocks = new List<Unlock>() };
        foreach (var res in gd.resources)
            if (res.name == "IronOre" || res.name == "Biobrick" || res.name == "Smelter")
                bundle.resources.Add(new PlayerCheats.CheatBundle.ResourceBundle { resourceInfo = res, numResources = 10 });
        bundle.unlocks.Add(gd.unlocks[0]);
        return bundle;
    }

    static void AddRespawnLocation(GameDefines gd, string resourceName, Vector3 position)
    {
        var location = new GameObject("Respawn " + resourceName).AddComponent<RespawnLocation>();
        location.resource = gd.resources.Find(r => r.name == resourceName);
        location.transform.position = position;
    }

    // Types a line into the console's input field and submits it, then runs a frame.
    public void Type(string line)
    {
        terminal.Input.InputField.text = line;
        terminal.Input.InputField.onSubmit.Invoke(line);
        EngineLoop.Step(FrameTime);
    }

    // What quitting does: the player's registered objects go, then the whole scene is unloaded.
    public void Quit()
    {
        player.DestroyPlayer();
        Application.Quit();
        EngineLoop.Reset();
    }
}
