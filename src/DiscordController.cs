using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game invites received through the store overlay, waiting to be joined.
/// </summary>
public class DiscordController
{
    public static DiscordController Instance { get; } = new DiscordController();

    public List<string> pendingInvites = new List<string>();

    public void FeedSteamInvitesToGame()
    {
        foreach (var invite in pendingInvites)
            Debug.Log($"Joining game from invite {invite}");
        pendingInvites.Clear();
    }
}
