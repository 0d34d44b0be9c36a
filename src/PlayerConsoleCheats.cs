using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CommandTerminal;
using I2.Loc;
using Mirror;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class PlayerConsoleCheats
{
	// String.Compare ignore case
	public const StringComparison IC_COMPARE = (StringComparison.InvariantCultureIgnoreCase);

	public static readonly Dictionary<string, string> _customLanguageCodes = new Dictionary<string, string>()
	{
		{ "english", "en" },
		{ "fr", "fr" },
		{ "french", "fr" },
		{ "de", "de" },
		{ "german", "de" },
		{ "es", "es" },
		{ "spanish", "es" },
		{ "pt", "pt-BR" },
		{ "portuguese", "pt-BR" },
		{ "pt-br", "pt-BR" },
		{ "brazil", "pt-BR" },
		{ "br", "pt-BR" },
		{ "tc", "zh-TW" },
		{ "tw", "zh-TW" },
		{ "chinese", "zh-TW" },
		{ "traditional_chinese", "zh-TW" },
		{ "zh-tw", "zh-TW" },
	};

	////////////////////////////////////////////////////////////////
	// Colour Tags
	////////////////////////////////////////////////////////////////

	// Colours we use to disambiguate Resource types when teleporting
	public const string TELEPORT_COLOUR_TERMINAL = "#FBBE15";
	public const string TELEPORT_COLOUR_PLAYER = "#81C4DE";
	public const string TELEPORT_COLOUR_DEBUG = "#1DB01A";
	public const string HELP_COLOUR_DATABANK = "#FB4EA5";
	public const string HELP_COLOUR_UNLOCK = "#81C4DE";
	public const string HELP_COLOUR_UPGRADE = "#1DB01A";
	public const string HELP_COLOUR_KEYITEM = "#4BAE15";
	public const string HELP_COLOUR_RESOURCE = "#FBBE15";
	public const string HELP_COLOUR_NARRATIVE = "#FB3E15";
	////////////////////////////////////////////////////////////////

	// Runs a command line through the Terminal, as if it was typed in.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RunCommand (string command)
	{
		var terminal = Terminal.Shell;
		terminal.RunCommand (command);
	}

	////////////////////////////////////////////////////////////////
	// Registration of our cheat commands with Command Console (Terminal)
	////////////////////////////////////////////////////////////////
	#region Help
	////////////////////////////////////////////////////////////////

	public const string HELP_TEXT = 
		"Use Shift+~ to extend the console to full height.\nAny cheat that accepts an 'id' (e.g. adding a resource) can handle both the object unique id (number) or the object name (e.g. \"BB_Floor_Concrete_1x1\").\nYou can run multiple commands delimited by semi-colon \";\". For example \"fill_inventory; tp lima; alltech\"\nPressing Shift+Enter when running a command will prevent the Terminal from automatically closing.";
	// Displays "Help" on the Terminal.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("help|h|?", Help = "Display all available commands, or help about a specific command, or find something in the game's content", MaxArgCount = 1,
		Hint = "\nhelp                     : List all available commands\nhelp add                 : Information about the \"help\" command\nhelp copper              : Search all the game databases for anything matching \"copper\" and display its information")]
	public static void Help (CommandArg[] args)
	{
		var terminal = Terminal.Shell;

		// First part of CommandTerminal's Help command
		if (args.Length > 0) 
		{
			var actual = terminal.GetCommandInfo (args[0].String);
			if (actual != null) 
			{
				// The attribute is looked up on the resolved method; a command registered without
				// RegisterCommandAttribute would throw here.
				terminal.Log ("\nHELP: {0}", actual.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Help);
				if (actual.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Hint != null)
					terminal.Log ("{0}", actual.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Hint);

				return;
			}

			// Not a command, so search the game's content for it instead.
			Search (args);
			return;
		}
		else
		{
			terminal.Log ("{0}", HELP_TEXT);
			terminal.Log ("");
		}

		// Second part of CommandTerminal's Help command
		// Sort commands according to name.
		var commands = new List<CommandInfo> (terminal.GetCommands ());
		commands.Sort ((a, b) => a.name.CompareTo (b.name));
		var helpText = "";

		var builder = new System.Text.StringBuilder ();

		foreach (var command in commands) 
		{
			var name = command.name;
			string expansion = "", annotation = null;

			// "help|h|?" becomes "(h|?)"
			var expanded_command = name.IndexOf('|') < 0 ? "()" : string.Format("({0})", name.Substring(name.IndexOf('|') + 1));
			if (expanded_command != "()")
				expansion = expanded_command;

			// Secret and Hidden commands are left out of the listing but still run if typed.
			if ((command.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Secret)) 
			{
				continue;
			}

			if ((command.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Hidden)) 
			{
				continue;
			}

			// Only commands that require arguments show their Help text; the rest list just the
			// name and aliases.
			if ((command.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().MinArgCount > 0)) 
			{
				annotation = string.Format ("{0}", command.proc.Method.GetCustomAttribute<RegisterCommandAttribute>().Help);
			}

			builder.AppendFormat("{0,-18}{1,8} {2}\n", name, expansion, annotation);
		}
		helpText += builder.ToString ();

		terminal.Log (TerminalLogType.ShellMessage, helpText);
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Tech & Upgrades
	////////////////////////////////////////////////////////////////

	// Give the player all unlocked tech.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("medieval_man|alltech|tech|at", Help = "Unlock and activate all tech")]
	public static void UnlockAllTech (CommandArg[] a)
	{
		// Rebuilds the default unlock state before activating, so every entry in unlocks is then
		// activated.
		TechTreeState.Instance.GenerateDefaultUnlockStateData ();
		foreach (var unlock in TechTreeState.Instance.unlocks)
		{
			TechTreeState.Instance.ActivateUnlock (unlock);
		}
	}

	// Give all tech scans
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("scanall|st", Help = "Gives all scans for all available Unlocks")]
	public static void GiveTechScans (CommandArg[] a)
	{
		// Same as SurveyScannerTool
		foreach (var t in Object.FindObjectsOfType<FabricatorTech> ())
		{
			if (!(t is FabricatorTechRNA))
			{
				var item = t.GetCraftable ();

				// Calls the scan handler once per matching fabricator that yields an
				// unlocked-not-yet Unlock; RNA fabricators never count.
				if (item is Unlock && !TechTreeState.Instance.DoesPlayerHaveUnlocked (item as Unlock))
				{
					StartOfRoundState.Instance.OnPlayerScannedItem ();
				}
			}
		}
	}

	// Overrides state of an upgrade.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("upgrade|up", Help = "Sets a specific upgrade value, overriding tech tree upgrades", MinArgCount = 2, MaxArgCount = 2, AutocompleteMethod = "SetUpgrade_Autocomplete",
		Hint = "\nupgrade CrankDuration 200    : Sets the value of the Crank Duration upgrade to 200 (actual affect depends on implementation)\nupgrade AssemblerSpeed 150   : Sets the value of the Assembler Speed upgrade to 150 (actual affect depends on implementation)")]
	public static void SetUpgrade (CommandArg[] args)
	{
		var upgrade = args[0].String;
		var value = args[1].Int;
		UpgradeType? found = null;
		var terminal = Terminal.Shell;

		foreach (UpgradeType en in Enum.GetValues (typeof (UpgradeType)))
		{
			// Matches the whole enum name ignoring case; a partial name from autocomplete must be
			// completed first.
			if (upgrade.Equals (en.ToString (), IC_COMPARE))
			{
				found = en;
				break;
			}
		}

		if (found == null)
		{
			terminal.Log ("Unable to find upgrade type from string: {0}", upgrade);
			return;
		}

		// Indexes upgradeValues by the enum's integer value, so the array must hold an entry for
		// every UpgradeType.
		var result = TechTreeState.Instance.upgradeValues[(int)found.Value] = value;
		terminal.Log ("Set upgrade {0} ({1}) to {2}", found.Value.ToString (), (int)found.Value, result);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetUpgrade_Autocomplete (string term, List<string> results)
	{
		foreach (UpgradeType en in Enum.GetValues (typeof (UpgradeType)))
		{
			if (en.ToString ().IndexOf (term, IC_COMPARE) >= 0)
				results.Add (en.ToString ());
		}

		results.Sort ();
	}
	#endregion

	////////////////////////////////////////////////////////////////
	#region Settings
	////////////////////////////////////////////////////////////////

	// Toggles the autosave speed.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("autosave_speed", Help = "Toggles autosave speed - normal or FAST", MaxArgCount = 1,
		Hint = "\nautosave_speed           : Toggles between normal autosave (every 60 seconds) and fast (every 3 seconds)\nautosave_speed true      : Turn on Fast Auto Save - rapidly save every 3 seconds\nautosave_speed false     : Turn off Fast Auto Save - save slowly every 60 seconds (or, how some might call it, a minute)")]
	public static void ChangeAutoSaveSpeed (CommandArg[] args)
	{
		var terminal = Terminal.Shell;
		// Ternary to override toggle via bool
		SaveLoadManager.Instance.fastAutosaveEnabled = (args.Length == 1) ? args[0].Bool : !SaveLoadManager.Instance.fastAutosaveEnabled;
		terminal.Log ("Autosave now at {0}",
			SaveLoadManager.Instance.fastAutosaveEnabled ? "fast interval" : "slow interval");
	}

	// Toggles the HUD.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("hud", Help = "Toggle the HUD on and off")]
	public static void ToggleHUD (CommandArg[] a)
	{
		// This is coded so that it will work regardless of gameplay state.
		var present = false;
		foreach (var ui in UIState.Instance.allUIs)
		{
			if (ui is HUD)
			{
				((HUD)ui).ToggleHUD ();
				present = true;
				break;
			}
		}
		// Falls back to the full player HUD when no HUD is registered in allUIs.
		if (!present)
			UIState.Instance.fullPlayerHUD.ToggleHUD ();
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Key Item
	////////////////////////////////////////////////////////////////

	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("key_item|ki", Help = "Toggle a Key Item on or off", MinArgCount = 1, MaxArgCount = 2, AutocompleteMethod = "KeyItem_Autocomplete",
		Hint = "\nTo see list of all available key items use command: <b>list_keyitems</b>\nkey_item CNRY_Key true   : Will toggle CNRY_Key On\nkey_item CNRY_Key false  : Will toggle CNRY_Key Off\nkey_item CNRY_Key        : Will toggle CNRY_Key On if it's currently Off, and Off if it's currently On")]
	public static void KeyItem (CommandArg[] args)
	{
		var terminal = Terminal.Shell;
		var keyItems = TechTreeState.Instance.GetKeyItemDatabases ();
		KeyItemData res = null;

		// Try get Key Item by ID or by name
		if (int.TryParse (args[0].String, out var id))
			res = TechTreeState.Instance.GetKeyItemById (id);
		else // By name
		{
			foreach (var item in keyItems)
			{
				if (item.name.Equals (args[0].String, IC_COMPARE))
				{
					res = TechTreeState.Instance.GetKeyItemById (item.uniqueID);
					break;
				}
			}
			// "KEYITEM_CNRY_KEY" => "CNRY_KEY" (or any other prefix/postfix)
			if (res == null)
			{
				foreach (var item in keyItems)
				{
					// The fallback is case-sensitive and strips only an upper-case "KEYITEM_"
					// prefix from the argument before the substring test.
					if (item.name.Contains (args[0].String.Replace ("KEYITEM_", "")))
					{
						res = TechTreeState.Instance.GetKeyItemById (item.uniqueID);
						break;
					}
				}
			}
		}

		if (res != null)
		{
			// Toggle if not overridden!
			var val = (args.Length > 1) ? args[1].Bool : !res.Int;
			if (res is KeyItemToggleData)
				SetCheatToggle (res as KeyItemToggleData, val);
			else
				SetCheatString (res as KeyItemStringData, (val) ? "1" : null);

			terminal.Log ("Resolved and {0} KeyItem '{1}' (ID: {2})", 
				val ? "toggled on" : "toggled off", res.name, res.uniqueID);
		}
		else
		{
			terminal.Log ("Unable to find Key Item by ID or Name: {0}", args[0].String);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void KeyItem_Autocomplete (string term, List<string> results)
	{
		var keyItems = TechTreeState.Instance.GetKeyItemDatabases ();

		// Search for all matching substrings
		foreach (var item in keyItems)
		{
			if (item.name.IndexOf (term, IC_COMPARE) >= 0)
				results.Add (item.name);
		}

		results.Sort (); // We want the closer matches near the start.
	}
	////////////////////////////////////////////////////////////////
	#endregion

	// Prints the changeset to the Terminal.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("cs", Help = "Print the current build's changeset")]
	public static void PrintChangeset (CommandArg[] a)
	{
		var terminal = Terminal.Shell;
		terminal.Log ("Build at Changeset: {0}", BuildState.Instance.changelistNumber);
	}

	////////////////////////////////////////////////////////////////
	#region Language
	////////////////////////////////////////////////////////////////

	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("setlang|l", Help = "Set the current game language", MinArgCount = 0, MaxArgCount = 1, AutocompleteMethod = "SetLanguage_Autocomplete",
		Hint = "\nsetlang                    : Will set the language to English (en)\nsetlang english            : Will set the language to English (en)\nsetlang fr                 : Will set the language to French (fr)\nsetlang tc                 : Will set the language to Traditional Chinese (zh-TW)")]
	public static void SetLanguage (CommandArg[] args)
	{
		if (args.Length < 1)
		{
            // No argument resets to English and saves it to the config like an explicit choice.
            LocalizationManager.CurrentLanguageCode = "en";
            LocalizationManager.SetConfigLanguageCode (LocalizationManager.CurrentLanguageCode);
            LocalizationManager.WriteConfigData ();
			Terminal.Shell.Log ("No language specified; switching to English (en) by default");
			return;
		}
		var lang = "";
		var desiredCode = args[0].String;
		// Aliases are looked up lower-cased; an unknown alias passes through unchanged to I2's own
		// lookup.
		if (_customLanguageCodes.TryGetValue (desiredCode.ToLowerInvariant (), out lang))
			desiredCode = lang;
		var code = LocalizationManager.GetLanguageCode (desiredCode, false, out var ambig);
		// Rejects both unknown and ambiguous names, leaving the current language unchanged.
		if (string.IsNullOrEmpty (code) || ambig)
		{
			Terminal.Shell.Log ("Can't find language: {0} (is ambiguous: {1})", args[0].String, ambig);
			return;
		}

		LocalizationManager.CurrentLanguageCode = code;
		LocalizationManager.SetConfigLanguageCode (LocalizationManager.CurrentLanguageCode);
		LocalizationManager.WriteConfigData ();
		Terminal.Shell.Log ("Set language code to '{1}' (from specified '{0}')", args[0].String, code);
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetLanguage_Autocomplete (string term, List<string> results)
	{
		foreach (var code in LocalizationManager.GetAllLanguagesCode (true))
		{
			if (code.IndexOf (term, IC_COMPARE) >= 0)
				results.Add (code);
		}
		// Custom stuff.
		foreach (var custcode in _customLanguageCodes)
		{
			if (custcode.Key.IndexOf (term, IC_COMPARE) >= 0)
				results.Add (custcode.Key);
		}

		results.Sort ();
	}
	////////////////////////////////////////////////////////////////
	#endregion

	// Find any content in the game that contains the specified arguments.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("search|find|/", Help = "Searches all the game databases for the given term", 
		Hint = "\nfind ore                 : Search the game for anything containing \"ore\" in its information\nfind iron ore            : Search the game for anything containing BOTH \"iron\" and \"ore\" in its information")]
	public static void Search (CommandArg[] args)
	{
		var searchTerms = new List<string> ();
		var terminal = Terminal.Shell;

		foreach (var arg in args)
			searchTerms.Add (arg.String);

		var str = "";

		FindTermInAssets (ResourceInfo.allResources, "Resource", HELP_COLOUR_RESOURCE, ref str, searchTerms, (t) => 
		{
			if (t.category > 0)
				return string.Format (	
					t.category == FabCategory.Machines ? "<i>({0} - Fabricator: {1})</i>" :
					t.category == FabCategory.Resources ? "<i>({0} - Replicator: {1})</i>" :
														 "({0} - Tiered)", 
					TierToDescription (t.tier), 
					t.category.ToString ()
				);

			return "";
		});

		FindTermInAssets (TechTreeState.Instance.unlocks, "Unlock", HELP_COLOUR_UNLOCK, ref str, searchTerms, (t) => 
		{
			return string.Format ("({0} - Tiered)", TierToDescription (t.tier));
		});

		FindTermInAssets (TechTreeState.Instance.upgrades, "Upgrade", HELP_COLOUR_UPGRADE, ref str, searchTerms, (t) => 
		{
			return "";
		});

		var dbc = TechTreeState.Instance.GetKeyItemDatabases();
		FindTermInAssets (dbc, "KeyItem", HELP_COLOUR_KEYITEM, ref str, searchTerms, (t) =>
		{
			// Indexes keyItemScenes by the current world rule, so every key item needs a scene
			// entry for each rule value in use.
			return $"({t.length}) - {GameSettings.Instance.sceneManager.GetSceneName (t.keyItemScenes[(int)WorldState.Instance.currentWorldRule])}";
		});

		FindTermInAssets (TechTreeState.Instance.databases, "Databank Entry", HELP_COLOUR_DATABANK, ref str, searchTerms, (t) =>
		{
			return (t.useOldStyleDiscovery) ? "<i>(OLD Style)</i>" : "";
		});

		var nda = LocalizationManager.GetTermTranslation ("Narrative Entries");
		FindTermInAssets (DatabankState.Instance.allNarrativeEntryData, $"{nda}", HELP_COLOUR_NARRATIVE, ref str, searchTerms, (t) =>
		{
			// No extra info
			return "";
		});

		terminal.Log (TerminalLogType.ShellMessage, "Search results for: " + string.Join (", ", searchTerms) +
			(string.IsNullOrEmpty (str) ? 
			"\nNo matches found." : "\n------------------------------------------------------------" + str));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void FindTermInAssets<T> (IList<T> objects, string label, string colour, ref string output, List<string> searchTerms, Func<T, string> additionalMatcher) where T : UniqueIdScriptableObject
	{
		var found = false;
		var builder = new System.Text.StringBuilder ();

		foreach (var obj in objects)
		{
			var matchIdx = 0;
			foreach (var s in searchTerms)
			{
				// Empty and single-space terms count as neither match nor skip, so an object with
				// such a term among its terms can never reach the full count below.
				if (s == "" || (s == " "))
				{ } // Discount empty strings
				else if (obj.uniqueID.ToString ().Contains (s))
				{
					matchIdx++;
				}
				else if (obj.name.Contains (s))
				{
					matchIdx++;
				}
			}

			// Every non-empty term must be found in the id digits or the case-sensitive name; with
			// no terms at all, every object matches.
			if (matchIdx == searchTerms.Count)
			{
				if (!found)
				{
					builder.AppendFormat ("\n{0,-12}{1}\n", "- " + label, "- Name");
					found = true;
				}
				else if (builder.Length > 2048) // If it's too long, split them up
				{
					builder.AppendLine ();
					output += builder.ToString ();
					builder.Clear ();
				}

				builder.AppendFormat ("{0,-12}- <#CC00CC>{1,-30}</color> {2} (id: <color=#ffff00>{3}</color>)",
					"- <color=" + colour + ">" + label + "</color>",
					obj.name,
					additionalMatcher.Invoke (obj),
					obj.uniqueID
				);
				builder.Append ("\n");
			}
		}
		// Only matches add to the output, so Search can tell when nothing matched.
		if (found)
		{
			builder.AppendLine ();
			output += builder.ToString ();
		}
	}

	////////////////////////////////////////////////////////////////
	#region Teleport
	////////////////////////////////////////////////////////////////

	// Teleport player
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("teleport|tp", Help = "Respawn or Teleport to a specific point", AutocompleteMethod = "Teleport_Autocomplete",
		Hint = "\ntp                 : Respawn to the closest respawn point in-world, like from the menu\ntp xray            : Teleport to a Production Terminal\ntp debug_name      : Teleport to a Debug position set by designers\ntp player_name     : When in a Multiplayer game, teleport to the player by name\ntp host            : When in a Multiplayer game, teleport to the host player\ntp 1               : When in a Multiplayer game, teleport to the player by index")]
	public static void Teleport (CommandArg[] args)
	{
		// If there are no args, teleport to respawn point, like a proper method.
		if (args.Length == 0)
		{
			WorldState.Instance.localPlayerInstance.TeleportToRespawnLocation ();
			return;
		}

		var dest = args[0];
		var type = RespawnLocation.RespawnType.None;
		var debug_str = "";
		var id = -2;

		// All teleport types are teleporting to an instantiated item in the world,
		// so for Debug positions (that aren't instantiated), we find the instantiated
		// object and teleport in that.
		var pname = (dest as object) == null ? "" : dest.String;
		// A connected player's username or the literal "host" (case-sensitive) skips all location
		// lookup and leaves id at -2 with type NewPlayer.
		if (PlayerNetworked.FindByUsername (pname) || pname.Equals("host"))
		{
			type = RespawnLocation.RespawnType.NewPlayer;
		}
		else
		{
			// Starts below -1 so that "not resolved" can be told apart from -1, which is a valid
			// id.
			id = -2; // -1 is actually valid (ProductionTerminal instantiation)
			// First, attempt to use a numerical id
			if (!dest.TryParseInt32 (out id))
			{
				// A failed parse leaves id at 0, a valid id; back to "not resolved".
				id = -2;
				// Then, by string comparison.
				switch (dest.String)
				{
					case "blastdoor":
						id = RespawnLocation.RES_BLAST_DOOR; break;
					case "debug":
						id = RespawnLocation.RES_HCD_FABRICATOR; debug_str = "DEBUG_"; break;
					case "debug2":
						id = RespawnLocation.RES_HCD_FABRICATOR; debug_str = "DEBUG2_"; break;
					case "debug3":
						id = RespawnLocation.RES_CROWBAR; debug_str = "DEBUG3_"; break;
					case "debug4":
						id = RespawnLocation.RES_CROWBAR; debug_str = "debug_location_breakablecrate_or"; break;
					case "xray":
						id = RespawnLocation.RES_PRODUCTION_TERMINAL; break;
					case "nats":
						id = RespawnLocation.RES_SPARK_CRADLE; break;
					case "late":
						id = RespawnLocation.RES_P_RESPAWN_POINT; break;
					case "early":
						id = RespawnLocation.RES_WORMHOLE; break; // Crash site
					case "cave":
						id = RespawnLocation.RES_SCANPULSE_TRAP; break;
					case "fall":
						id = RespawnLocation.RES_ULTRAMARINE; break;
					case "sand":
						id = RespawnLocation.RES_ORNAMENT_STAIR; break;
				}
			}
			// Finally, by resolving it as an object.
			if (id != RespawnLocation.RES_PRODUCTION_TERMINAL && id < 0)
			{
				id = RespawnLocation.RES_PRODUCTION_TERMINAL; // Set default (no-id-resolve) behaviour
				// Only allTechTrees[0] is searched, so it must be non-empty whenever a name is
				// resolved here.
				foreach (var teleport in TechTreeState.Instance.allTechTrees[0].resources)
				{
					if (string.IsNullOrEmpty(teleport.name))
						continue;

					// debug_str is prefixed to the argument, so "tp debug" compares against names
					// like "DEBUG_debug"; only the exact match here ignores case.
					if (teleport.name.Equals (debug_str + dest.String, IC_COMPARE))
					{
						id = teleport.uniqueID;
						type = RespawnLocation.RespawnType.NamedDebugLocation;
						break;
					}
					else
					{
						// Try fuzzy string lookups, this is because we don't know how the cheat writer will format the arguments
						// and it could be with trailing whitespace, forward slashes etc.
						if (teleport.name.Contains (debug_str + dest.String))
						{
							// A fuzzy name match is only accepted when a debug prefix is set and
							// contains the argument, or the prefix contains the resource name;
							// plain names must match exactly.
							if ((debug_str != "" && debug_str.Contains (dest.String))
								|| debug_str.Contains(teleport.name))
							{
								id = teleport.uniqueID;
								type = RespawnLocation.RespawnType.NamedDebugLocation;
								break;
							}
						}
						// Guess we will also probe this further.
						if (dest.String.Contains (debug_str + teleport.name))
						{
							if ((debug_str != "" && debug_str.Contains (dest.String))
								|| debug_str.Contains(teleport.name))
							{
								id = teleport.uniqueID;
								type = RespawnLocation.RespawnType.NamedDebugLocation;
								break;
							}
						}
					}
				}
			}
			else // We've resolved it to a numerical ID of some kind.
			{
				// Otherwise, manually determine the state.
				foreach (var respawnLocation in StartOfRoundState.Instance.respawnLocations)
				{
					// We've resolved it to an ID, so now we see if it's a named location resource. If it is, we
					// enter from the top of its teleport tube.
					if (respawnLocation.resource?.uniqueID == id
						&& (debug_str != "debug_location_breakablecrate_or"))
					{
						id = respawnLocation.resource.uniqueID;
						type = RespawnLocation.RespawnType.NamedDebugLocation;
						break;
					}
					else if (respawnLocation.resource?.uniqueID == id)
					{
						// Use default behaviour.
						id = RespawnLocation.RES_PRODUCTION_TERMINAL; 
						type = RespawnLocation.RespawnType.ExistingWorldLocation;
						break;
					}
				}
				// When processing an actual location (a Resource Object in a World), we want to
				// instead spawn the player at the _top_ of the starting teleport - this is also the
				// default spawn location for 'tp <no args>'.
				if (type == RespawnLocation.RespawnType.None)
					type = RespawnLocation.RespawnType.ExistingWorldLocation;
			}
		}

		// Both branches start the same zero-delay action, so the username check does not change
		// the outcome.
		if (PlayerNetworked.FindByUsername (pname))
		{
			Terminal.Shell.StartCoroutine(DoDelayedAction (type, id, 0f));
		}
		else
		{
			Terminal.Shell.StartCoroutine(DoDelayedAction (type, id, 0f));
		}
	}
	// Autocomplete
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Teleport_Autocomplete (string term, List<string> results)
	{
		var msg = Terminal.Shell;
		var rs = StartOfRoundState.Instance.respawnLocations;

		if (rs == null)
		{
			msg.LogWarning("Can't populate teleport locations - RespawnLocations is either null or empty.");
			return;
		}

		foreach (var respawnLocation in rs)
		{
			var colour = TELEPORT_COLOUR_DEBUG;
			// Get the string representing the location, and the corresponding resource if there is one.
			// We use this to be able to find resources by name, including those that are named differently to the actual one.
			Resource res = null;
			ResourceInfo info = null;
			string name;
			if (respawnLocation.resource != null)
			{
				name = respawnLocation.resource.displayName;
				var isValid = ResourceInfo.TryGet (respawnLocation.resource.uniqueID, out info);
				if (isValid)
				{
					// Extract the tech.
					foreach (var tree in TechTreeState.Instance.allTechTrees)
					{
						res = tree.FindResourceByName (info.name);
						if (res != null) break;
					}
				}
				if (res != null)
					name = res.name;
				colour = TELEPORT_COLOUR_TERMINAL;
			}
			else // Teleport to name, not respawn location
				name = respawnLocation.debugName;


			// Need to remove duplicates, and do so carefully.
			if (string.IsNullOrEmpty (term)) // Not searching; return.
				results.Add (name);
			else if (name.Contains (term))
			{
				// Don't want nearly duplicate matches
				if (results.Contains (res?.name))
					continue;
				if (results.Contains (respawnLocation.debugName))
					continue;

				// Not found, so add it, remembering to colour it as we go.
				var term_str = name;
				if (info != null)
					term_str = string.Format ("<color={1}>{0} ({2})</color>", term_str, colour, info.name);
				results.Add (term_str);
			}
		}

		// Add player teleport names
		var pns = Object.FindObjectsOfType<PlayerNetworked> ();
		foreach (var pn in pns)
		{
			// Need to remove duplicates, and do so carefully.
			if (string.IsNullOrEmpty (term)) // Not searching; return.
				results.Add (pn.username);
			else if (pn.username.Contains (term))
			{
				// Don't want nearly duplicate matches
				if (results.Contains (pn.username))
					continue;

				// Not found, so add it, remembering to colour it as we go.
				var term_str = pn.username;
				term_str = string.Format ("<color={1}>{0} (Username)</color>", term_str, TELEPORT_COLOUR_PLAYER);
				results.Add (term_str);
			}
		}
	}

	// List all available TPs
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("tplist|list_teleport", Help = "List all available teleport targets")]
	public static void TeleportList (CommandArg[] a)
	{
		var msg = Terminal.Shell;
		var rs = StartOfRoundState.Instance.respawnLocations;

		if (rs == null)
		{
			msg.LogWarning("Can't populate teleport locations - RespawnLocations is either null or empty.");
			return;
		}

		var output = "";
		foreach (var respawnLocation in rs)
		{
			string name;
			if (respawnLocation.resource != null)
				name = respawnLocation.resource.displayName;
			else
				name = respawnLocation.debugName;

			// Runs a full search of the first tree once per respawn location, so a resource
			// matching several location names is listed several times.
			FindTermInAssets (TechTreeState.Instance.allTechTrees[0].resources, "Teleport", "#ffffff", ref output, new List<string> () { name }, (val) =>
			{
				return "";
			});
		}

		// Add player teleport names
		var pns = Object.FindObjectsOfType<PlayerNetworked> ();
		foreach (var pn in pns)
		{
			// Don't want nearly duplicate matches
			if (output.Contains (pn.username))
				continue;

			// Not found, so add it.
			output += $"\n- Player     - {pn.username} - IsHost: {pn.isHost}";
		}

		msg.Log(TerminalLogType.ShellMessage, "Searches all teleport locations in the game\n------------------------------------------------------------" + output);
	}

	#endregion

	////////////////////////////////////////////////////////////////
	#region Logging
	////////////////////////////////////////////////////////////////

	// Copies the current Game Log to a new file in the same folder.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("copylog|logcopy|lc", Help = "Make a copy of the Player.log file")]
	public static void MakeLogCopy (CommandArg[] a)
	{
		var logFolder = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Logs");
		var logPath = System.IO.Path.Combine (logFolder, "Player.log");
		var logNewPath = System.IO.Path.Combine (logFolder, "Player_copy.log");
		var newPlayerFile = false;
		if (System.IO.File.Exists (logPath))
		{
			System.IO.File.Copy (logPath, logNewPath, true);
			newPlayerFile = true;
		}
		Terminal.Shell.Log(TerminalLogType.ShellMessage, "Making a copy of Player log... {0}\n\nPath: {1}",
			newPlayerFile ? "Completed" : "No player.log file found", newPlayerFile ? logNewPath : logPath);
	}

	// Opens the log folder into File Explorer.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("openlog|logopen|lo", Help = "Open the log folder")]
	public static void OpenLogFolder (CommandArg[] a)
	{
		var logFolder = System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, "Logs");
		var processStarted = false;

		if (System.IO.Directory.Exists (logFolder))
			processStarted = System.Diagnostics.Process.Start ("explorer.exe", logFolder) != null;

		Terminal.Shell.Log(TerminalLogType.ShellMessage, "Opening the Logs folder... {0}", processStarted ? "Completed" : "Failed");
	}

	// Opens the Save folder
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("opensave|saveopen|os", Help = "Open the save files folder")]
	public static void OpenSaveFolder (CommandArg[] a)
	{
		var logFolder = System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, "Save");
		var processStarted = false;

		if (System.IO.Directory.Exists (logFolder))
			processStarted = System.Diagnostics.Process.Start ("explorer.exe", logFolder) != null;

		Terminal.Shell.Log(TerminalLogType.ShellMessage, "Opening the save folder... {0}", processStarted ? "Completed" : "Failed");
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Audio
	////////////////////////////////////////////////////////////////

	// Tells the MusicManager to skip to the next song
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("song_skip|ss", Help = "Skip to the next random song in the current playlist")]
	public static void NextSong (CommandArg[] a)
	{
		WwiseMusicManager.Instance.OnPlayNextSongBatNonDiegeticMusic (true);
	}

	// Plays an audio event by path name.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("audio_event|ae", Help = "Play an FMOD event path directly", MinArgCount = 1, MaxArgCount = 1,
		Hint = "\naudio_event \"event:/SFX/Machine SFX/Power Loss\"         : Will play the fmod event")]
	public static void PlayAudioEvent (CommandArg[] args)
	{
		var terminal = Terminal.Shell;
		var path = args[0];
		terminal.Log ("Audio Event Command: {0}", path.String);

		// The event path is passed straight to FMOD; an unknown path is FMOD's to handle.
		FMODUnity.RuntimeManager.PlayOneShot (path.String);
	}

	// Plays an existing VO event as a UI Message.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("playback|vo", Help = "Play a voice over line by ID (Narrative Entry Data or VO Key)", MinArgCount = 1, MaxArgCount = 1, AutocompleteMethod = "PlayVoiceOver_Autocomplete",
		Hint = "\nTo see list of all available resourves use command: <b>LIST_NARRATIVE</b>\nvo 02_Info_ActivateBlastDrill_1      : Will play the VO associated with 02_Info_ActivateBlastDrill_1")]
	public static void PlayVoiceOver (CommandArg[] args)
	{
		var terminal = Terminal.Shell;
		terminal.Log ("VO Command: {0}", args[0].String);

		NarrativeEntryData result = null;
		foreach (var entryData in DatabankState.Instance.allNarrativeEntryData)
		{
			// Matches the full narrative entry name ignoring case; no partial matching.
			if (string.Equals (args[0].String, entryData.name, IC_COMPARE))
			{
				result = entryData;
				break;
			}
		}

		if (result == null)
		{
			terminal.Log ("Unable to resolve the VO Cheat Command: \"{0}\"", args[0].String);
			return;
		}

		// Try play as it.
		var res = result.GetVoiceOverUIData ();
		if (res != null)
			WelcomeMessageController.ShowMessage (res);
		else
			terminal.Log ("Resolved VO Command: {0}\nUnable to get VO Data for {0}, audio won't play!", result.name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PlayVoiceOver_Autocomplete (string term, List<string> results)
	{
		var res = DatabankState.Instance.allNarrativeEntryData;

		// Search for all matching substrings
		foreach (var entryData in res)
		{
			if (entryData.name.IndexOf (term, IC_COMPARE) >= 0)
				results.Add (entryData.name);
		}

		results.Sort (); // We want the closer matches near the start.
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Inventory
	////////////////////////////////////////////////////////////////

	// Adds a resource to the player's inventory and (optionally) assigns it to the toolbar's currently active slot.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("add|addres|add_resource", Help = "Add resources by ID, Name, or Bundle Name ('bb' etc.). Pass 'true' to also add to toolbar.", MinArgCount = 1, MaxArgCount = 3, AutocompleteMethod = "Add_AutoComplete",
		Hint = "\nTo see list of all available resourves use command: <b>LIST_RESOURCES</b>\nadd HCD_Cube                   : Will add the item HCD_Cube (Sparks) - to the player's inventory\nadd BB_Floor_Concrete_1x1 50   : Will add 50 BB_Floor_Concrete_1x1 items to the player inventory\nadd BB_Floor_Concrete_1x1      : Will add max stack amount of BB_Floor_Concrete_1x1 items to the player inventory\nadd BB_Floor_Concrete_1x1 true : Will add BB_Floor_Concrete_1x1 items to the player inventory and assign to first free slot in toolbar\nadd 7 1                        : Will add 1 item id 7 - Assembler - to the player inventory")]
	public static void Add (CommandArg[] args)
	{
		var id = args[0].String;
		// "add X true" gives the toolbar flag in place of the amount, as the hint shows.
		var flagOnly = args.Length == 2 && !args[1].TryParseInt32 (out _);
		var amt = (args.Length >= 2 && !flagOnly) ? args[1].Int : -1;
		var create = (args.Length >= 3) ? args[2].Bool : flagOnly && args[1].Bool;

		// Get all tech trees.
		var tts = TechTreeState.Instance.allTechTrees;

		Resource res = null;

		// Try get resource by ID or by name
		if (int.TryParse (id, out var rid))
		{
			// Search the whole tech tree.
			foreach (var tt in tts)
			{
				res = tt.FindResource (rid);
				if (res != null) break;
			}
		}
		else // By name
		{
			// Search standard resources (the db can have fields with duplicate names!)
			foreach (var tt in tts)
			{
				foreach (var resource in tt.resources)
				{
					if (string.Equals (resource.name, id, IC_COMPARE))
					{
						// Takes the first case-insensitive name match; later entries with the same
						// name are never reached.
						res = tt.GetResource (resource.uniqueID);
						break;
					}
				}

				// By the display name(s)
				if (res == null)
				{
					// Searches every tree by localized name while still inside the loop over tt,
					// so this runs once per tree until something matches.
					foreach (var t in TechTreeState.Instance.allTechTrees)
					{
						res = t.FindResourceByNameInLocale (id);
						if (res != null) break;
					}
				}

				// By whole tree, for things that aren't standard.
				if (res == null)
				{
					// Find a resource that _contains_ the string, allowing us to locate things like
					// 'BB' to get all building blocks in a stack.
					foreach (var resource in tt.resources)
					{
						if (resource.name.Contains (id))
						{
							var ln = id.Length;
							var k = 0;
							// Accepts only a contained name that also starts with the term, so
							// "BB" matches "BB_Floor" but not "Floor_BB"; the Contains test above
							// only prefilters.
							while (k < ln && resource.name[k] == id[k])
								k++;

							if (k == ln)
							{
								res = resource;
								break;
							}
						}
					}
				}

				// A match in any stage ends the search over trees, so earlier trees win over later
				// ones.
				if (res != null) break;
			}
		}

		// ResourceInfo is the things in the inventory.
		if (res != null)
		{
			// Add to the player's inventory!
			if (amt == -1)
				amt = ResourceInfo.Get (res.uniqueID).maxStackableInHand;
			// Clamps the requested amount into -1..maxStackableInHand, so "add X 500" with a limit
			// of 50 adds 50; an explicit -1 is replaced by the full stack just above and never
			// reaches here as -1.
			amt = amt.Clamp (-1, ResourceInfo.Get (res.uniqueID).maxStackableInHand);

			Terminal.Shell.Log ("Adding {0} x{1}", res.name, amt);
			var allowInteractions = PlayerInventory.Instance.AddResourceToInventory (res.uniqueID, amt);

			// Also equip it
			if (allowInteractions && create && WorldState.Instance.remainOnSpaceship == false)
			{
				var wf = WorldState.Instance.fullPlayerWheel;
				var idx = wf.selectedIndex;
				var slot = wf.GetSlot (idx);
				// Only fills the selected slot when it is empty.
				if (slot.resource == null)
				{
					wf.RequestAddToSlot (idx, res.uniqueID);
					Terminal.Shell.Log ("Equipping");
				}
			}
		}
		else
		{
			Terminal.Shell.LogError ("Could not resolve given string or id to a resource!");
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Add_AutoComplete (string term, List<string> results)
	{
		// Collector
		var resources = ResourceInfo.allResources;

		// Perform query
		foreach (var res in resources)
		{
			if (res.name.IndexOf (term, IC_COMPARE) >= 0)
				results.Add (res.name);
		}

		// Add trees which resolve to standard Base-Game resources, not just those that are in allResources
		foreach (var tt in TechTreeState.Instance.allTechTrees)
		{
			foreach (var res in tt.resources)
			{
				if (res.name.IndexOf (term, IC_COMPARE) >= 0)
				{
					// It's already there, avoid matching duplicates like 'BB_BaseFloor'
					if (results.Contains (res.name))
						continue;
					results.Add (res.name);
				}
			}
		}

		results.Sort (); // We want the closer matches near the start.
	}

	// Resets the player's inventory to blank.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("clear_inventory|ic", Help = "Clear the player inventory entirely")]
	public static void ClearInventory (CommandArg[] a)
	{
		var terminal = Terminal.Shell;
		var inv = PlayerInventory.Instance.playerInventory;

		// Get a copy of the keys
		var resIds = new List<int> (inv.inventoryResources.Keys);
		terminal.Log ("Count: {0}", resIds.Count);
		// Take all the resources.

		foreach (var res in resIds)
		{
			if (inv.inventoryResources.TryGetValue (res, out var count))
			{
				// A zero count is reported as a failed removal and TakeResourceFromInventory is
				// not called for it.
				if (count != 0 && PlayerInventory.Instance.TakeResourceFromInventory (res, count))
					terminal.Log ("Removing {0} x{1}", res, count);
				else
					terminal.Log ("Failed to remove {0} x{1}", res, count);
			}
		}

		// This exists because Widescreen UI Wheel will have a +1 to any interaction. TakeResourceFromInventory
		// will decrement inventory, but WS UI Wheel doesn't update _until new fabrication inputs are allowed!_
		// Which is never in this instance, since we are now clearing our inventory entirely.
		var wf = WorldState.Instance?.fullPlayerWheel;
		if (wf != null)
		{
			// Slots are cleared by hand because the wheel does not refresh after the resources are
			// taken, as the note above explains.
			for (var i = 0; i < wf.maxSlots; i++)
				wf.ClearSlot (i);

			wf.UpdateStateVisible ();
			wf.RefreshAddInteractions ();
		}
	}

	// Fills the player's resources to max.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("fill_inventory|if", Help = "Fill the player inventory with full stacks of everything. Also turns on the No Encumbrance cheat!")]
	public static void FillInventory (CommandArg[] a)
	{
		var terminal = Terminal.Shell;
		// Enable ENCUMB
		if (WorldState.Instance?.Cheats != null)
			WorldState.Instance.Cheats.nocarryLimit = true;

		// Get all tech trees.
		var tts = TechTreeState.Instance.allTechTrees;
		var ress = new List<Resource> ();

		// Search the whole tech tree.
		foreach (var tt in tts)
			ress.AddRange (tt.resources);

		var counter = 0;
		foreach (var r in ress)
		{
			var info = ResourceInfo.Get (r.uniqueID);
			if (info != null)
			{
				// Adds one less than the hand stack limit, so a resource with a limit of 1 gets 0
				// added and a limit of 50 gets 49; counter sums these amounts, not whole stacks.
				var amt = info.maxStackableInHand - 1;
				PlayerInventory.Instance.AddResourceToInventory (r.uniqueID, amt);

				counter += amt;
			}
		}

		terminal.Log ("Placed a total of {0} items into the player inventory (excluding those which are non-stackable) (Object Equivalent: HardHat => Scanner)", counter);
	}

	// Give core resources in abnormal amount.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("givecores|cg", Help = "Give debug cores of every type", MinArgCount = 0, MaxArgCount = 1,
		Hint = "\ngivecores                      : Give 1,000 debug cores of every type\ngivecores 5103                 : Give 5,103 debug cores of every type")]
	public static void GiveCores (CommandArg[] args)
	{
		var terminal = Terminal.Shell;
		const int default_amt = 1000;
		// Any argument, zero or negative included, replaces the default of 1000 unchecked.
		var amt = (args.Length == 1) ? args[0].Int : default_amt;

		PlayerInventory.Instance.AddResourceToInventory(CoreResources.HCD, amt);
		PlayerInventory.Instance.AddResourceToInventory(CoreResources.QCD, amt);
		PlayerInventory.Instance.AddResourceToInventory(CoreResources.CCD, amt);
		PlayerInventory.Instance.AddResourceToInventory(CoreResources.HCL, amt);

		// The count of 4 matches the four core types added above and must change with them.
		terminal.Log ("Gave {0} x{1} of every core type", 4, amt);
	}

	// Cleans out all cores from their inventory type.
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("takecores|ct", Help = "Reset debug cores of every type")]
	public static void TakeCores (CommandArg[] a)
	{
		var terminal = Terminal.Shell;
		var inv = PlayerInventory.Instance.playerInventory;

		// HCD
		var amt = inv.GetResourceCount (CoreResources.HCD);
		terminal.Log ("Taking {0} x{1}", CoreResources.HCD, amt);
		// Takes exactly the current count of each core type, so a zero count still calls the take
		// with zero.
		PlayerInventory.Instance.TakeResourceFromInventory (CoreResources.HCD, amt);

		// QCD
		amt = inv.GetResourceCount (CoreResources.QCD);
		terminal.Log ("Taking {0} x{1}", CoreResources.QCD, amt);
		PlayerInventory.Instance.TakeResourceFromInventory (CoreResources.QCD, amt);

		// CCD
		amt = inv.GetResourceCount (CoreResources.CCD);
		terminal.Log ("Taking {0} x{1}", CoreResources.CCD, amt);
		PlayerInventory.Instance.TakeResourceFromInventory (CoreResources.CCD, amt);

		// HCL
		amt = inv.GetResourceCount (CoreResources.HCL);
		terminal.Log ("Taking {0} x{1}", CoreResources.HCL, amt);
		PlayerInventory.Instance.TakeResourceFromInventory (CoreResources.HCL, amt);
	}

	// Cleans all toolbar slots
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("toolbars_clear|tc", Help = "Clear every toolbar slot")]
	public static void ClearToolbars (CommandArg[] a)
	{
		// Clears only held tool slots on the full player wheel.
		WorldState.Instance.fullPlayerWheel.ClearAllHeldToolSlots();
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Multiplayer
	////////////////////////////////////////////////////////////////

	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("mp_disconnect|mpd", Help = "Disconnect the client as if the host ended the game")]
	public static void NetworkDisconnectClient (CommandArg[] a)
	{
		// Only a non-server client may disconnect this way; the host is refused.
		if (NetworkServer.active)
		{
			Terminal.Shell.Log ("Host cannot perform this action, host is the server!");
			return;
		}

		// Load Menu, then process invites that might be incoming
		GameSettings.Instance.sceneManager.LoadMenu ();
		// Invites are processed after the menu load is requested.
		DiscordController.Instance.FeedSteamInvitesToGame ();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("mp_showplayers|mpp", Help = "Shows information about all network players")]
	public static void NetworkShowPlayers (CommandArg[] a)
	{
		// Ported directly from the MULTIPLAYER_REPORT command, with extra props
		var plys = Object.FindObjectsOfType < PlayerNetworked > ();
		var msg = $"<#17da35>LIST_OF_PLAYERS</color>: {plys.Length}";

		if (plys.Length > 0)
		{
			var i = 0;
			foreach (var ply in plys)
			{
				++i;

				var el = $"\nPlayer {i}: {ply.username} host?: {ply.isHost}";

				msg += el;
			}
		}

		// Compares ownership of the multiplayer manager with whether the Mirror client is active.
		msg += $"\nOWNED?: {MultiplayerController.Instance.IsMultiplayerManagerNetworkOwner ()} != AUTH?: {NetworkClient.active}";
		Terminal.Shell.Log (msg);
	}
	////////////////////////////////////////////////////////////////
	#endregion

	////////////////////////////////////////////////////////////////
	#region Listers
	////////////////////////////////////////////////////////////////

	// Lists all resources
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_resources|lr", Help = "List all Resources in the game")]
	public static void ListResources (CommandArg[] a)
	{
		static string getLogCallback(ResourceInfo res) => $"<color={HELP_COLOUR_RESOURCE}>{res.uniqueID}</color> - {res.name} - {TierToDescription (res.tier)} - {res.category}";
		ListObjects (ResourceInfo.allResources, getLogCallback);
	}

	// Lists all Unlocks
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_unlocks|lun", Help = "List all Unlocks in the game")]
	public static void ListUnlocks (CommandArg[] a)
	{
		static string getLogCallback(Unlock res) => $"<color={HELP_COLOUR_UNLOCK}>{res.uniqueID}</color> - {res.name} - {TierToDescription (res.tier)}";
		ListObjects (TechTreeState.Instance.unlocks, getLogCallback);
	}

	// Lists all upgrades
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_upgrades|lup", Help = "List all Upgrades in the game")]
	public static void ListUpgrades (CommandArg[] a)
	{
		static string getLogCallback(UpgradeInfo res) => $"<color={HELP_COLOUR_UPGRADE}>{res.uniqueID}</color> - {res.name} - {(res.upgradeType)}";
		ListObjects (TechTreeState.Instance.upgrades, getLogCallback);
	}

	// Lists all Databank Entries
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_databank|ld", Help = "List all Data Bank Entries in the game")]
	public static void ListDataBankEntries (CommandArg[] a)
	{
		static string getLogCallback(DatabankEntryData res) => $"<color={HELP_COLOUR_DATABANK}>{res.uniqueID}</color> - {res.name} {((res.useOldStyleDiscovery) ? "<i>(OLD Style)</i>" : "")}";
		ListObjects (TechTreeState.Instance.databases, getLogCallback);
	}

	// Lists all Key Items Entries
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_keyitems|lk", Help = "List all Key Items in the game")]
	public static void ListKeyItems (CommandArg[] a)
	{
		static string getLogCallback(KeyItemData res) => $"<color={HELP_COLOUR_KEYITEM}>{res.uniqueID}</color> - {res.name} - ({res.length}) - {GameSettings.Instance.sceneManager.GetSceneName (res.keyItemScenes[(int)WorldState.Instance.currentWorldRule])}";
		ListObjects (TechTreeState.Instance.GetKeyItemDatabases(), getLogCallback);
	}

	// Lists all Narrative Entries
	[MethodImpl(MethodImplOptions.NoInlining)]
	[RegisterCommand("list_narrative|ln", Help = "List all Narrative Entries in the game")]
	public static void ListNarrativeEntries (CommandArg[] a)
	{
		static string getLogCallback(NarrativeEntryData res) => $"<color={HELP_COLOUR_NARRATIVE}>{res.uniqueID}</color> - {res.name}";
		ListObjects (DatabankState.Instance.allNarrativeEntryData, getLogCallback);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ListObjects<T> (IList<T> objects, Func<T, string> getLogCallback) where T : UniqueIdScriptableObject
    {
		// Special cased!
		if (typeof(T) == typeof(ResourceInfo))
		{
			// Accessing allResources fills it with all dynamic content, allowing us to be sure of its contents.
			var _ = ResourceInfo.allMiners; 
			_ = ResourceInfo.allResources;
		}

		var terminal = Terminal.Shell;
		// Width comes from " - id - name", not from the callback output, so longer callback lines
		// are not trimmed and shorter ones are padded to that width.
		var max_length = 0; // Longest entry, so all objects are padded to the same width
		var _builder = new System.Text.StringBuilder ();
		foreach (var obj in objects)
		{
			var _buffer = $" - {obj.uniqueID} - {obj.name}";
			if (_buffer.Length > max_length)
				max_length = _buffer.Length;
		}

		foreach (var obj in objects)
			_builder.Append (getLogCallback (obj).PadRight (max_length)).Append ("\n");

		_builder.Append ("\n");
		// Count reflects the list passed in, read after the special-case filling above.
		_builder.AppendFormat ("Listing done! Found a total of: {0}", objects.Count);
		terminal.Log (TerminalLogType.ShellMessage, _builder.ToString ());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AutocompleteFromEnum<T>(string searchTerm, List<string> results) where T : System.Enum
	{
		// Search for all matching substrings
		foreach (var value in System.Enum.GetValues(typeof(T)))
		{
			if (value.ToString().IndexOf (searchTerm, IC_COMPARE) >= 0)
				results.Add (value.ToString ());
		}

		results.Sort ();
	}

	#endregion

	[MethodImpl(MethodImplOptions.NoInlining)]
    public static void CloseTerminal(string message = null, float delay = 0f)
    {
		// Terminal Extension
		var terminal = Terminal.Shell;
		if (!string.IsNullOrEmpty (message))
			terminal.Log (TerminalLogType.ShellMessage, message);

		// Close on a delay is sometimes useful due to chaining or reacting with the game after tracking
		if (delay == 0f)
		{
			terminal.SetState (TerminalState.Close);
		}
		else
		{
			terminal.StartCoroutine (CloseAfterDelay ());
		}

		// Local iterator capturing terminal and delay; it only runs when started as a coroutine on
		// the Terminal, so it lives as long as that component.
		IEnumerator CloseAfterDelay ()
		{
			// Waits 0.4 seconds less than the requested delay, so a delay of 1.0 closes after 0.6
			// real seconds; a delay under 0.4 gives a negative wait. Realtime so the wait still
			// runs when the game's time scale is zero.
			yield return new WaitForSecondsRealtime (delay - 0.4f);
			terminal.SetState (TerminalState.Close);
		}
	}

	// Moves the local player to a teleport target resolved by the tp command, after delay seconds
	// of real time. Run as a coroutine on the Terminal.
	public static IEnumerator DoDelayedAction (RespawnLocation.RespawnType type, int id, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSecondsRealtime (delay);

		var terminal = Terminal.Shell;
		var player = WorldState.Instance.localPlayerInstance;
		if (player == null)
		{
			terminal.LogError ("There is no local player to teleport.");
			yield break;
		}

		switch (type)
		{
			case RespawnLocation.RespawnType.NewPlayer:
				// A joining player appears beside the host.
				foreach (var pn in Object.FindObjectsOfType<PlayerNetworked> ())
				{
					if (pn.isHost)
					{
						player.TeleportTo (pn.transform.position);
						terminal.Log ("Teleported to player {0}", pn.username);
						yield break;
					}
				}
				terminal.Log ("Unable to find the host player");
				break;
			case RespawnLocation.RespawnType.NamedDebugLocation:
			case RespawnLocation.RespawnType.ExistingWorldLocation:
				var location = StartOfRoundState.Instance.FindRespawnLocation (id);
				if (location != null)
				{
					player.TeleportTo (location.transform.position);
					terminal.Log ("Teleported to {0} (id: {1})", location.resource.name, id);
				}
				// A world location without its own spot (the default, id -1) is the closest
				// respawn point, as for tp without arguments.
				else if (type == RespawnLocation.RespawnType.ExistingWorldLocation && player.TeleportToRespawnLocation ())
					terminal.Log ("Teleported to the closest respawn location");
				else
					terminal.Log ("Unable to find a teleport location with id {0}", id);
				break;
			default:
				terminal.Log ("Unable to resolve the teleport target");
				break;
		}
	}

	public static string TierToDescription (TechTreeState.ResearchTier tier)
	{
		return string.Format ("Tier {0}", (int)tier);
	}

	public static void SetCheatToggle (KeyItemToggleData keyItem, bool value)
	{
		keyItem.isOn = value;
	}

	// A key item that is neither a toggle nor a string item arrives here as null.
	public static void SetCheatString (KeyItemStringData keyItem, string value)
	{
		if (keyItem == null)
		{
			Terminal.Shell.LogWarning ("This key item holds no value that can be set.");
			return;
		}
		keyItem.value = value;
	}
}

/// <summary>
/// Both extension methods take OverrideMode by ref and step it to the next or previous value,
/// wrapping around at either end.
/// </summary>
public static class PlayerCheatExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Increment(this ref PlayerCheats.OverrideMode me)
	{
		int count = Enum.GetValues(typeof(PlayerCheats.OverrideMode)).Length;
		me = (PlayerCheats.OverrideMode)(((int)me + 1) % count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Decrement(this ref PlayerCheats.OverrideMode me)
	{
		int count = Enum.GetValues(typeof(PlayerCheats.OverrideMode)).Length;
		me = (PlayerCheats.OverrideMode)(((int)me + count - 1) % count);
	}
}
