/*
 * Shows one friend as a row in a friends list. Set stores the friend and whether the menu is the
 * main menu, writes the localized title and calls RefreshLobbyInfo. RefreshLobbyInfo reads the
 * friend's persona state and current game from Steam, writes them back onto the TechFriend object,
 * and updates the status text, online dot and the two buttons. On the main menu a friend in a
 * lobby gets a Join button; elsewhere an online friend gets an Invite button, and TryJoinInvite
 * presses whichever one is showing.
 */
using System.Runtime.CompilerServices;
using I2.Loc;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class TechFriendEntry : MonoBehaviour
{
	/// <summary>
	/// Localization term key; Set uses its translation as a format string whose {0} receives the
	/// friend's name.
	/// </summary>
	public const string TITLE_FORMAT_LOC_HASH = "668B934A84B075BA00944C8F5414EA3512F579AA18FC5B70B01FE7A8726CDC1F";

	[SerializeField]
	public TMPro.TextMeshProUGUI title;

	[SerializeField]
	public TMPro.TextMeshProUGUI status;

	[SerializeField]
	public CanvasGroup onlineIndicator;

	[SerializeField]
	public CanvasGroup joinButton;

	[SerializeField]
	public CanvasGroup inviteButton;

	[SerializeField]
	public CanvasGroup controllerHighlight;

	public bool onMainMenu;

	public TechFriend friend;

	public bool _showJoinButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// True once RefreshLobbyInfo has found the friend in a game that has a valid lobby id.
			return friend != null && friend.lobby != null;
		}
	}

	public bool showJoinButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// A friend's session is joined from the main menu.
			return _showJoinButton && onMainMenu;
		}
	}

	public bool _showInviteButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Follows the persona state read in RefreshLobbyInfo, where any state other than
			// offline counts as online.
			return friend != null && friend.online;
		}
	}

	public bool showInviteButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Invites are sent from a running game.
			return _showInviteButton && !onMainMenu;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		Highlight(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Highlight(bool highlighted = false)
	{
		controllerHighlight.SetCGActive(highlighted);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(TechFriend friend, bool onMainMenu)
	{
		this.friend = friend;
		this.onMainMenu = onMainMenu;
		// friend must be non-null here, because its name is read before the lobby refresh.
		title.text = string.Format(LocalizationManager.GetTermTranslation(TITLE_FORMAT_LOC_HASH), friend.name);
		RefreshLobbyInfo();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool LobbyMatches(PlatformLobby lobby)
	{
		// Compares the raw 64-bit Steam ids, so two PlatformLobby objects for the same lobby
		// match; a null argument or a friend with no lobby gives false.
		return lobby != null && friend.lobby != null && friend.lobby.id.m_SteamID == lobby.id.m_SteamID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshLobbyInfo()
	{
		// The friend's state comes from the store platform.
		friend.online = SteamFriends.GetFriendPersonaState(friend.id) != EPersonaState.k_EPersonaStateOffline;
		// The lobby is kept only when the friend is playing a game and that game reports a valid
		// lobby id; otherwise it becomes null, which hides Join.
		friend.lobby = SteamFriends.GetFriendGamePlayed(friend.id, out FriendGameInfo_t game) && game.m_steamIDLobby.IsValid() ? new PlatformLobby(game.m_steamIDLobby) : null;

		// In Game takes precedence over Online, so a friend in a lobby never reads Online.
		status.text = friend.lobby != null ? "In Game" : (friend.online ? "Online" : "Offline");
		onlineIndicator.SetCGActive(friend.online);
		joinButton.SetCGActive(showJoinButton);
		inviteButton.SetCGActive(showInviteButton);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryJoinInvite()
	{
		// Join is tried first, but the two flags exclude each other through onMainMenu, so at most
		// one branch applies.
		if (showJoinButton)
			Join();
		else if (showInviteButton)
			Invite();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Join()
	{
		// Needs friend.lobby set; TryJoinInvite checks this through showJoinButton before calling.
		SteamMatchmaking.JoinLobby(friend.lobby.id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Invite()
	{
		// Sends the invite with an empty connect string.
		SteamFriends.InviteUserToGame(friend.id, string.Empty);
	}
}
