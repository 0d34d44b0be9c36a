/*
 * Drives the tech tree page through the carousel menu and simulated mouse presses, checks the
 * unlock states TechTreeState derives from cores, dependencies and tiers, and checks the friend
 * entry widget. Press stands in for the pointer: it marks a node hovered, holds the left button
 * for a time in half-second engine steps, then releases it, so a long enough hold buys the node.
 * Cores come from the givecores and takecores console commands run through ConsoleTest, and the
 * tests reopen the page after changing them.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

// The tech tree page and the unlock rules it shows; the friends list entry.
public class TechTreeTests : ConsoleTest
{
    static Unlock Find(string name)
    {
        // List.Find gives null when no unlock has the name.
        return TechTreeState.Instance.unlocks.Find(u => u.name == name);
    }

    static TechTreeState.UnlockState State(string name)
    {
        return TechTreeState.Instance.GetUnlockState(Find(name));
    }

    // The pointer over the node, the left button pressed for the given time, then released.
    static void Press(MouseInteraction target, float seconds)
    {
        target.isMouseOver = true;
        Input.SetKey(KeyCode.Mouse0, true);
        EngineLoop.Step(GameScene.FrameTime);
        // Steps in 0.5 s increments while t is below seconds: 0 gives no extra step, 0.5 gives
        // one, 1.5 gives three.
        for (float t = 0f; t < seconds; t += 0.5f)
            EngineLoop.Step(0.5f);
        Input.SetKey(KeyCode.Mouse0, false);
        EngineLoop.Step(GameScene.FrameTime);
        target.isMouseOver = false;
    }

    static string[] Names(TechTreeUI page)
    {
        return page.gridUI.techTreeNodes.Select(node => node.nodeNameText.text).ToArray();
    }

    static string CoreAmount(TechTreeUI page, int card)
    {
        // Finds the card's amount label by its child object name.
        return page.activeCoreCards[card].GetComponentsInChildren<TextMeshProUGUI>().First(text => text.name == "amountText").text;
    }

    [Fact]
    public void PageShowsTheTreeSelectsNodesAndUnlocksWithCores()
    {
        var page = UIManager.instance.techTreeMenu;
        var carousel = UIReferences.instance.CarouselUI;
        carousel.OpenCarouselMenu(page);
        EngineLoop.Step(GameScene.FrameTime);
        Assert.True(page.menuOpen);
        Assert.Equal(new[] { "T1", "T2" }, page.tierUiList.Select(tier => tier.tierNumberText.text));
        Assert.Equal(new[] { "Production", "Agriculture" }, page.cachedButtons.Select(button => button.label.text));
        // Without cores only the first two nodes show names; the rest read [ UNKNOWN ] until
        // Smelting is bought.
        Assert.Equal(new[] { "Smelting", "Assembling", "[ UNKNOWN ]", "[ UNKNOWN ]", "[ UNKNOWN ]" }, Names(page));
        var smelting = page.gridUI.techTreeNodes[0];
        // Red marks a node the player can't afford; with cores it turns white, and once bought
        // green.
        Assert.Equal(Color.red, smelting.nodeNameText.color);

        Press(smelting, 0f);
        Assert.Equal("Smelting", page.sidebarUI.unlockName.text);
        // The card shows the shortage in the negative colour.
        Assert.Equal(Color.red, TestScene.Part<TextMeshProUGUI>(page.activeCoreCards[0], "amountText").color);
        Assert.Equal(new[] { "Iron Ingot", "Copper Ingot", "Smelter" }, page.sidebarUI.instancedUnlockList.Select(row => row.unlockUpgradeTitle.text));
        // Smelting has no dependency, so the dependency line is hidden.
        Assert.False(page.sidebarUI.dependenciesText.gameObject.activeSelf);
        Press(page.gridUI.techTreeNodes[1], 0f);
        Assert.Equal("Assembling", page.sidebarUI.unlockName.text);
        Assert.Equal("Dependency: Smelting", page.sidebarUI.dependenciesText.text);
        // Selecting a node raises its highlight to 1 and drops the previously selected one to 0.
        Assert.Equal(1f, page.gridUI.techTreeNodes[1].selectionHighlight.alpha);
        Assert.Equal(0f, smelting.selectionHighlight.alpha);

        // With cores the page, opened again, offers it; holding the press buys it.
        carousel.CloseCarouselMenu();
        Run("givecores");
        carousel.OpenCarouselMenu(page);
        EngineLoop.Step(GameScene.FrameTime);
        Assert.Equal(Color.white, smelting.nodeNameText.color);
        Assert.Equal("1000", CoreAmount(page, 0));
        // Half a second (one step) is too short to buy the node; 1.5 s (three steps) buys it.
        Press(smelting, 0.5f);
        Assert.False(Find("Unlock_Smelting").GetIsUnlocked());
        Press(smelting, 1.5f);
        Assert.True(Find("Unlock_Smelting").GetIsUnlocked());
        Assert.Equal(Color.green, smelting.nodeNameText.color);
        // Buying Smelting spends ten cores of the first card: 1000 to 990.
        Assert.Equal("990", CoreAmount(page, 0));
        // Once Smelting is bought the remaining nodes show their names.
        Assert.Equal(new[] { "Smelting", "Assembling", "Blast Smelting", "Threshing", "Planting" }, Names(page));

        carousel.CloseCarouselMenu();
        Run("alltech");
        carousel.OpenCarouselMenu(page);
        EngineLoop.Step(GameScene.FrameTime);
        Assert.All(page.gridUI.techTreeNodes, node => Assert.Equal(Color.green, node.nodeNameText.color));
        // A thresher recipe's row shows its input.
        Press(page.gridUI.techTreeNodes[3], 0f);
        var row = page.sidebarUI.instancedUnlockList[0];
        // The row is titled by the recipe's output, Plant Matter, and shows Shiverthorn, count 1,
        // as its only ingredient.
        Assert.Equal("Plant Matter", row.unlockUpgradeTitle.text);
        Assert.True(row.ingredients[0].Container.activeSelf);
        Assert.False(row.ingredients[1].Container.activeSelf);
        Assert.Equal("Shiverthorn", row.ingredients[0].Name.text);
        Assert.Equal("1", row.ingredients[0].Count.text);

        // A quick-scroll button shows it is selected.
        var buttons = page.cachedQuickScrollButtons;
        buttons[0].OnClick();
        Assert.Equal(Color.cyan, buttons[0].outline.color);
        Assert.NotEqual(buttons[0].outline.color, buttons[1].outline.color);
        Assert.NotEqual(default, buttons[1].productionTerminalName.color);
    }

    // A press on a node the player can't afford records its cost for the core conditions.
    [Fact]
    public void PressOnAnUnaffordableNodeMeetsTheCoreConditions()
    {
        var page = UIManager.instance.techTreeMenu;
        UIReferences.instance.CarouselUI.OpenCarouselMenu(page);
        Run("takecores");
        // The local player's info outlives a scene: no research tried yet.
        PlayerInfo.FindLocalPlayerInfo().cost = 0;
        // Before any press neither condition holds.
        Assert.False(new OnNeedMoreCores().Evaluate(null) || new OnCoreBalanceNegative().Evaluate(null));

        Press(page.gridUI.techTreeNodes[0], 1.5f);
        // A 1.5 s hold with no cores buys nothing but records the cost, so both conditions now
        // hold.
        Assert.True(new OnNeedMoreCores().Evaluate(null) && new OnCoreBalanceNegative().Evaluate(null));
    }

    [Fact]
    public void UnlockStatesFollowCoresDependenciesAndTiers()
    {
        // Tier 1 is open from the start; tier 2 opens once a tier 1 unlock is active.
        Assert.Equal(TechTreeState.UnlockState.Unaffordable, State("Unlock_Smelting"));
        // Assembling, which depends on Smelting, is only hinted; Threshing is blocked.
        Assert.Equal(TechTreeState.UnlockState.Hinted, State("Unlock_Assembling"));
        Assert.Equal(TechTreeState.UnlockState.Blocked, State("Unlock_Threshing"));

        Run("givecores 15");
        // 15 red cores cover Smelting, which costs 10 as the spending test shows.
        Assert.Equal(TechTreeState.UnlockState.Available, State("Unlock_Smelting"));
        Assert.Equal(TechTreeState.UnlockState.Hinted, State("Unlock_Assembling"));

        TechTreeState.Instance.ActivateUnlock(Find("Unlock_Smelting"));
        Assert.Equal(TechTreeState.UnlockState.Active, State("Unlock_Smelting"));
        // 15 cores are short of the 20 (red) and 30 (blue) these cost; tier 2 is open now.
        Assert.Equal(TechTreeState.UnlockState.Unaffordable, State("Unlock_Assembling"));
        Assert.Equal(TechTreeState.UnlockState.Unaffordable, State("Unlock_Threshing"));
        // Planting stays hinted after tier 2 opens, while Threshing becomes unaffordable.
        Assert.Equal(TechTreeState.UnlockState.Hinted, State("Unlock_Planting"));
    }

    [Fact]
    public void ActivatingSpendsTheCoresOfItsTypeOnlyWhenAvailable()
    {
        Run("givecores 25");
        var red = TestScene.Id("HCD_Cube");
        var green = TestScene.Id("QCD_Cube");

        // Not available yet (a dependency is missing): nothing is taken.
        Assert.False(TechTreeState.Instance.TryActivateUnlock(Find("Unlock_Assembling")));
        Assert.Equal(25, PlayerInventory.Instance.playerInventory.GetResourceCount(red));

        Assert.True(TechTreeState.Instance.TryActivateUnlock(Find("Unlock_Smelting")));
        Assert.Equal(15, PlayerInventory.Instance.playerInventory.GetResourceCount(red));
        // Only the red cores, the type Smelting costs, are spent; the green balance is untouched.
        Assert.Equal(25, PlayerInventory.Instance.playerInventory.GetResourceCount(green));
        Assert.True(Find("Unlock_Smelting").GetIsUnlocked());

        // Already active: not bought twice.
        Assert.False(TechTreeState.Instance.TryActivateUnlock(Find("Unlock_Smelting")));
        Assert.Equal(15, PlayerInventory.Instance.playerInventory.GetResourceCount(red));
        // 15 left, 20 needed.
        Assert.False(TechTreeState.Instance.TryActivateUnlock(Find("Unlock_Assembling")));
        Assert.Equal(15, PlayerInventory.Instance.playerInventory.GetResourceCount(red));
    }

    [Fact]
    public void FriendEntryShowsAnOfflineFriendWithoutButtons()
    {
        var entry = TechTreePage.Widget<TechFriendEntry>(null, "FriendEntry");
        var friend = new TechFriend { id = new CSteamID(76561198000000001), name = "Ada", online = true };
        entry.Set(friend, true);

        Assert.Equal("Ada", entry.title.text);
        // The store stand-in has nobody signed in.
        Assert.Equal("Offline", entry.status.text);
        // Set wrote the offline state back into the friend object it was given.
        Assert.False(friend.online);
        Assert.Equal(0f, entry.onlineIndicator.alpha);
        Assert.Equal(0f, entry.joinButton.alpha);
        Assert.Equal(0f, entry.inviteButton.alpha);
        // On an offline friend with no buttons shown, the call runs without throwing.
        entry.TryJoinInvite();

        entry.Highlight(true);
        Assert.Equal(1f, entry.controllerHighlight.alpha);
        // The friend was given no lobby, so no lobby matches.
        Assert.False(entry.LobbyMatches(new PlatformLobby(new CSteamID(5))));
    }

    /// <summary>
    /// In these cases join shows only for an online friend in a lobby while on the main menu,
    /// invite only for an online friend away from the main menu, and an offline friend gets
    /// neither.
    /// </summary>
    [Theory]
    [InlineData(true, true, true, true, false)]
    [InlineData(true, true, false, false, true)]
    [InlineData(true, false, true, false, false)]
    [InlineData(true, false, false, false, true)]
    [InlineData(false, false, false, false, false)]
    public void FriendEntryButtons(bool online, bool inLobby, bool onMainMenu, bool join, bool invite)
    {
        var entry = TechTreePage.Widget<TechFriendEntry>(null, "FriendEntry");
        entry.friend = new TechFriend { online = online, lobby = inLobby ? new PlatformLobby(new CSteamID(9)) : null };
        entry.onMainMenu = onMainMenu;
        Assert.Equal(join, entry.showJoinButton);
        Assert.Equal(invite, entry.showInviteButton);
        // LobbyMatches compares lobby ids: a new lobby object with the same id 9 matches.
        Assert.Equal(inLobby, entry.LobbyMatches(new PlatformLobby(new CSteamID(9))));
    }
}
