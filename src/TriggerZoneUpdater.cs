/*
 * Keeps a static list of registered trigger zones with their bounds. On each Update it tests
 * player positions against each zone and fires OnPlayerEnter and OnPlayerExit on that zone. Zones
 * register and unregister themselves through TriggerZone, and each entry stores bounds computed at
 * registration, so a zone that later moves or resizes keeps its old bounds. Zones with
 * requireAllPlayers switch only when every known player position is inside, which is tracked in
 * the entry's triggering flag; other zones use their own playerInZone flag.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class TriggerZoneUpdater
{
    public const int DefaultZoneCapacity = 512;

    public struct TriggerZoneEntry
    {
        public TriggerZone targetZone;
        public Vector3 minCoord;
        public Vector3 maxCoord;
        public bool requireAllPlayers;
        public bool triggering;
        public bool processLocally;
    }
    /// <summary>
    /// Entries are structs, so Update works on copies and must write them back.
    /// </summary>
    public static List<TriggerZoneEntry> zones = new List<TriggerZoneEntry>(DefaultZoneCapacity);
    /// <summary>
    /// The capacity comes from the player count when the class is first initialised; the list still
    /// grows as needed.
    /// </summary>
    public static List<Vector3> _playerPositions = new List<Vector3>(PlayerList.all.Count);

    /// <summary>
    /// A zone that is already in the list is rejected with an error, and the list is left
    /// unchanged.
    /// </summary>
    public static void RegisterTriggerZone(TriggerZone zone) {
        foreach (var existing in zones) {
            if (existing.targetZone == zone) {
                Debug.LogError($"Trigger zone {zone} has already been registered.");
                return;
            }
        }

        // Scans every cell of the zone's box; the result equals the zone's minCoord and maxCoord
        // as Vector3.
        var posCoords = zone.GetCoordsList();
        var minCoord = new Vector3(int.MaxValue, int.MaxValue, int.MaxValue);
        var maxCoord = new Vector3(int.MinValue, int.MinValue, int.MinValue);
        foreach (var coord in posCoords) {
            minCoord = Vector3.Min(minCoord, coord);
            maxCoord = Vector3.Max(maxCoord, coord);
        }

        // requireAllPlayers and processLocally are copied here, but Update reads requireAllPlayers
        // from the zone itself and processLocally from this entry.
        var entry = new TriggerZoneEntry {
            targetZone = zone,
            minCoord = new Vector3(minCoord.x, minCoord.y, minCoord.z),
            maxCoord = new Vector3(maxCoord.x, maxCoord.y, maxCoord.z),
            requireAllPlayers = zone.requireAllPlayers,
            triggering = false,
            processLocally = zone.processLocally
        };

        zones.Add(entry);
        Debug.Log($"Register trigger zone {zone.name}-{zone.tag}-{entry.minCoord}-{entry.maxCoord}. Num = {zones.Count}");
    }

    /// <summary>
    /// Only the first matching entry is removed; RegisterTriggerZone keeps at most one entry per
    /// zone.
    /// </summary>
    public static void UnregisterTriggerZone(TriggerZone zone) {
        int index = zones.FindIndex(x => x.targetZone == zone);
        if (index != -1) {
            zones.RemoveAt(index);
        } else {
            Debug.LogError($"Trying to remove zone {zone}-{zone.tag} which isn't registered");
        }
    }
    public static void Update() {
        PlayerList.GetPositions(_playerPositions);

        Player.IterateOverPlayers(delegate (Player player, Vector3 pos) {
            var component = player.gameObject.GetComponent<NetworkBehaviour>();
            // Only players that pass this network check are tested: the local player on an active
            // server, or every player on an active headless client.
            if ((NetworkServer.active && component && component.isLocalPlayer) || (NetworkClient.active && Mirror.Utils.IsHeadless())) {
                for (int i = 0; i < zones.Count; i++) {
                    var entry = zones[i];
                    if (!entry.processLocally) {
                        continue;
                    }

                    var inside = PlayerWithinBounds(pos, entry.minCoord, entry.maxCoord);
                    var zone = entry.targetZone;

                    if (inside) {
                        // With requireAllPlayers, an inside player triggers a check of every
                        // position in _playerPositions. Enter fires once all are inside, and exit
                        // fires once any leaves. Example with two players: A inside and B outside
                        // gives no enter; when both are inside, OnPlayerEnter fires and triggering
                        // is set.
                        if (zone.requireAllPlayers) {
                            bool allInside = true;
                            foreach (var otherPos in _playerPositions) {
                                if (!PlayerWithinBounds(otherPos, entry.minCoord, entry.maxCoord)) {
                                    allInside = false;
                                    break;
                                }
                            }

                            if (entry.triggering && !allInside) {
                                entry.targetZone.OnPlayerExit();
                                entry.triggering = false;
                            } else if (!entry.triggering && allInside) {
                                entry.targetZone.OnPlayerEnter();
                                entry.triggering = true;
                            }
                        } else {
                            // playerInZone makes enter and exit fire once per transition rather
                            // than every frame.
                            if (!zone.playerInZone) {
                                zone.playerInZone = true;
                                zone.OnPlayerEnter();
                            }
                        }
                    } else {
                        if (zone.requireAllPlayers) {
                            if (entry.triggering) {
                                entry.targetZone.OnPlayerExit();
                                entry.triggering = false;
                            }
                        } else {
                            if (zone.playerInZone) {
                                zone.playerInZone = false;
                                zone.OnPlayerExit();
                            }
                        }
                    }

                    // Callbacks can unregister zones and shrink the list, so the copy is written
                    // back only while its zone still holds this slot.
                    if (i < zones.Count && zones[i].targetZone == zone) {
                        zones[i] = entry;
                    }
                }
            }
        });
    }

    /// <summary>
    /// All bounds are inclusive: (1,2,3) tested against (0,0,0)–(1,2,2) fails only on z, since 3
    /// &gt; 2.
    /// </summary>
    public static bool PlayerWithinBounds(Vector3 playerPosition, Vector3 minCoord, Vector3 maxCoord) {
        const int x = 0;
        const int y = 1;
        const int z = 2;

        bool yAxisMatch = playerPosition[y] >= minCoord[y] && playerPosition[y] <= maxCoord[y];
        bool xAxisMatch = playerPosition[x] >= minCoord[x] && playerPosition[x] <= maxCoord[x];
        bool zAxisMatch = playerPosition[z] >= minCoord[z] && playerPosition[z] <= maxCoord[z];

        return yAxisMatch && xAxisMatch && zAxisMatch;
    }

}
