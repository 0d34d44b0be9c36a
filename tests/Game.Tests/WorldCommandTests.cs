/*
 * Runs the teleport, log, save-folder, audio and multiplayer console commands through Run and
 * checks the text each returns along with the state it changes. That state includes the player's
 * position, files under the persistent data path, the one-shot events recorded by
 * FMODUnity.RuntimeManager, the music index and the welcome message. Within each test, later steps
 * rely on the position or files left by earlier commands, so the order of calls matters.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The commands tp and tplist; copylog, openlog, opensave; song_skip, audio_event, playback;
// mp_disconnect, mp_showplayers.
public class WorldCommandTests : ConsoleTest
{
    /// <summary>
    /// Read after each command, because tp moves the scene player's transform; writing that
    /// transform directly is how a test sets the start point for a targetless tp.
    /// </summary>
    Vector3 PlayerPosition => scene.player.transform.position;

    [Fact]
    public void TeleportResolvesNamesIdsAliasesAndPlayers()
    {
        Assert.Contains("Teleported to Crowbar (id: 19)", Run("tp Crowbar"));
        Assert.Equal(new Vector3(40f, 0f, 12f), PlayerPosition);
        Assert.Contains("Teleported to BlastDoor (id: 20)", Run("teleport 20"));
        Assert.Equal(new Vector3(-25f, -8f, 60f), PlayerPosition);
        Run("tp late");
        Assert.Equal(new Vector3(0f, 2f, 0f), PlayerPosition);
        // Puts the player at BlastDoor, (-25, -8, 60), so the closest respawn location checked
        // after tp xray is BlastDoor itself.
        Run("tp blastdoor");
        // The production terminal and tp without a target go to the closest respawn location.
        Run("tp xray");
        Assert.Equal(new Vector3(-25f, -8f, 60f), PlayerPosition);
        // From (35, 0, 10), Crowbar at (40, 0, 12) is about 5.4 away, while BlastDoor is over 78
        // away, so a bare tp lands on Crowbar.
        scene.player.transform.position = new Vector3(35f, 0f, 10f);
        Run("tp");
        Assert.Equal(new Vector3(40f, 0f, 12f), PlayerPosition);
        Assert.Contains("Teleported to player Host", Run("tp Host"));

        Assert.Contains("Unable to resolve the teleport target", Run("tp Atlantis"));
        Assert.Equal(new Vector3(40f, 0f, 12f), PlayerPosition);
        // Starts from BlastDoor, so the closest-respawn fallback that id 3 produces lands back on
        // (-25, -8, 60).
        Run("tp BlastDoor");
        Assert.Contains("Teleported to the closest respawn location", Run("tp 3"));
        Assert.Equal(new Vector3(-25f, -8f, 60f), PlayerPosition);

        var list = Run("tplist");
        Assert.Contains("P_RespawnPoint", list);
        Assert.Contains("BlastDoor", list);
        Assert.Contains("- Player     - Host - IsHost: True", list);
    }

    [Fact]
    public void LogAndSaveFolders()
    {
        var logs = Path.Combine(Application.persistentDataPath, "Logs");
        // The file explorer the commands start is the stand-in from stubs/explorer, copied beside the tests.
        var path = System.Environment.GetEnvironmentVariable("PATH");
        // Prepends the explorer folder with a colon separator, so its executable is found before
        // any other of the same name.
        System.Environment.SetEnvironmentVariable("PATH", Path.Combine(System.AppContext.BaseDirectory, "explorer") + ":" + path);
        // The scene's start already logs (the first quest starts); begin with no log.
        File.Delete(Path.Combine(logs, "Player.log"));
        Assert.Contains("Making a copy of Player log... No player.log file found", Run("copylog"));
        Debug.Log("a line for the log");
        // The Debug.Log line recreates Player.log, so the copy now succeeds and must match it byte
        // for byte.
        Assert.Contains("Making a copy of Player log... Completed", Run("lc"));
        Assert.Equal(File.ReadAllText(Path.Combine(logs, "Player.log")), File.ReadAllText(Path.Combine(logs, "Player_copy.log")));
        Assert.Contains("Opening the Logs folder... Completed", Run("openlog"));
        // No Save folder exists yet, so opening it fails until it is created.
        Assert.Contains("Opening the save folder... Failed", Run("opensave"));
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Save"));
        Assert.Contains("Opening the save folder... Completed", Run("os"));
    }

    [Fact]
    public void AudioCommandsStartEvents()
    {
        var played = FMODUnity.RuntimeManager.PlayedOneShots;
        var music = WwiseMusicManager.Instance;
        Run("song_skip");
        // The first skip fixes a known index, so the next skip can be checked for moving off it.
        var first = music.currentSongIndex;
        Run("ss");
        Assert.NotEqual(first, music.currentSongIndex);
        Assert.Equal(music.songEvents[music.currentSongIndex], played[played.Count - 1]);

        Assert.Contains("Audio Event Command: event:/SFX/Machine SFX/Power Loss", Run("audio_event \"event:/SFX/Machine SFX/Power Loss\""));
        Assert.Equal("event:/SFX/Machine SFX/Power Loss", played[played.Count - 1]);

        Run("playback ne_welcome");
        Assert.Equal("NE_Welcome", WelcomeMessageController.currentMessage.entry.name);
        Assert.Equal("event:/VO/Narrator/Welcome", played[played.Count - 1]);
        // A known entry without VO data and an unknown name give different errors.
        Assert.Contains("Unable to get VO Data for NE_PlayerNote", Run("vo NE_PlayerNote"));
        Assert.Contains("Unable to resolve the VO Cheat Command: \"hello\"", Run("vo hello"));
    }

    [Fact]
    public void MultiplayerCommandsOnTheHost()
    {
        // The test runs as the host, so disconnect is refused and the list holds only that one
        // player.
        Assert.Contains("Host cannot perform this action, host is the server!", Run("mp_disconnect"));
        var players = Run("mpp");
        Assert.Contains("LIST_OF_PLAYERS</color>: 1", players);
        Assert.Contains("Player 1: Host host?: True", players);
        Assert.Contains("OWNED?: True != AUTH?: True", players);
    }
}
