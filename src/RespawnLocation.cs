using UnityEngine;

/// <summary>
/// A place in the world where a player can appear: a world object (its resource) or a named debug
/// spot. The RES_ ids name the resources of well-known locations; they are found by asset name,
/// and are -2 (unresolved) when the game data lacks them.
/// </summary>
public class RespawnLocation : MonoBehaviour
{
    public enum RespawnType
    {
        None,
        NewPlayer,
        NamedDebugLocation,
        ExistingWorldLocation
    }

    // The default location, the top of the starting teleport, is not a resource.
    public const int RES_PRODUCTION_TERMINAL = -1;

    public static int RES_BLAST_DOOR => IdOf("BlastDoor");
    public static int RES_HCD_FABRICATOR => IdOf("HCD_Fabricator");
    public static int RES_CROWBAR => IdOf("Crowbar");
    public static int RES_SPARK_CRADLE => IdOf("SparkCradle");
    public static int RES_P_RESPAWN_POINT => IdOf("P_RespawnPoint");
    public static int RES_WORMHOLE => IdOf("Wormhole");
    public static int RES_SCANPULSE_TRAP => IdOf("ScanpulseTrap");
    public static int RES_ULTRAMARINE => IdOf("Ultramarine");
    public static int RES_ORNAMENT_STAIR => IdOf("OrnamentStair");

    public ResourceInfo resource;
    public string debugName;

    static int IdOf(string name)
    {
        return ResourceInfo.Find(name)?.uniqueID ?? -2;
    }

    public void OnEnable()
    {
        StartOfRoundState.Instance.respawnLocations.Add(this);
    }

    public void OnDisable()
    {
        StartOfRoundState.Instance.respawnLocations.Remove(this);
    }
}
