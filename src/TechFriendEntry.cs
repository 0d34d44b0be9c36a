using System.Runtime.CompilerServices;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the friends list, with join and invite controls for online sessions.
/// </summary>
public class TechFriendEntry : MonoBehaviour
{
	/// <summary>
	/// Localization key for the title format. Keep it in step with the localization table entry it
	/// names.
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

	/// <summary>
	/// Recorded by Set together with the friend, so the entry's state follows the latest call.
	/// </summary>
	public bool onMainMenu;

	public TechFriend friend;

	/// <summary>
	/// The underscored getters sit beside the public ones of the same name. Check both when
	/// changing when a button appears.
	/// </summary>
	public bool _showJoinButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public bool showJoinButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public bool _showInviteButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public bool showInviteButton
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Highlight(bool highlighted = false)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(TechFriend friend, bool onMainMenu)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool LobbyMatches(PlatformLobby lobby)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshLobbyInfo()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryJoinInvite()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Join()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Invite()
	{
	}
}
