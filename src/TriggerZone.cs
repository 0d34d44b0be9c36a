/*
 * Base component for axis-aligned box zones that react to players. Start waits until
 * Player.instance exists, then registers the zone with TriggerZoneUpdater when processLocally is
 * true, and then calls LateStart. After that, the updater calls OnPlayerEnter and OnPlayerExit,
 * and OnDisable unregisters the zone. The box comes from boxColliderCoords in integer coordinates;
 * the corner, bounds and per-cell helpers are derived from it, and triggerDirection is matched
 * against Direction flags.
 */
using FMODUnity;
using FMODUnityResonance;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TriggerZone : MonoBehaviour
{
    [Header("Base Trigger Zone Settings")]
    public bool requireAllPlayers = false; //require all players to not only enter the zone but to distribute among all zones
    [System.NonSerialized]
    public bool playerInZone = false;

    /// <summary>
    /// When false, the zone never registers with TriggerZoneUpdater and receives no enter or exit
    /// calls from it.
    /// </summary>
    public virtual bool processLocally { get; } = true;

    public virtual void Start() {
        StartCoroutine(WaitForPlayerInstance());
    }

    public IEnumerator WaitForPlayerInstance() {
        // Polls once a frame; both registration and LateStart wait for the player.
        while (!Player.instance) {
            yield return null;
        }

        if (processLocally) {
            TriggerZoneUpdater.RegisterTriggerZone(this);
        }

        LateStart();
    }

    /// <summary>
    /// Unregistering a zone that was never registered only logs an error in TriggerZoneUpdater.
    /// </summary>
    public void OnDisable() {
        if (processLocally) {
            TriggerZoneUpdater.UnregisterTriggerZone(this);
        }
    }

    public virtual void LateStart() {

    }

    public virtual void OnPlayerEnter() {

    }

    public virtual void OnPlayerExit() {

    }

    public Vector3Int FrontTopRightInt {
        get {
            return new Vector3Int(boxColliderCoords.frontTopRight.x, boxColliderCoords.frontTopRight.y, boxColliderCoords.frontTopRight.z);
        }
    }

    public Vector3Int BackBottomLeftInt {
        get {
            return new Vector3Int(boxColliderCoords.backBottomLeft.x, boxColliderCoords.backBottomLeft.y, boxColliderCoords.backBottomLeft.z);
        }
    }

    /// <summary>
    /// Takes the per-axis minimum of the two corners, so the box is valid whichever corner holds
    /// the larger values.
    /// </summary>
    public Vector3Int minCoord {
        get {
            return new Vector3Int(
                Mathf.Min(FrontTopRightInt.x, BackBottomLeftInt.x),
                Mathf.Min(FrontTopRightInt.y, BackBottomLeftInt.y),
                Mathf.Min(FrontTopRightInt.z, BackBottomLeftInt.z)
            );
        }
    }

    public Vector3Int maxCoord {
        get {
            return new Vector3Int(
                Mathf.Max(FrontTopRightInt.x, BackBottomLeftInt.x),
                Mathf.Max(FrontTopRightInt.y, BackBottomLeftInt.y),
                Mathf.Max(FrontTopRightInt.z, BackBottomLeftInt.z)
            );
        }
    }

    /// <summary>
    /// Both ends are inclusive: bounds from (0,0,0) to (1,2,0) give 2 × 3 × 1 = 6 coordinates.
    /// </summary>
    public List<Vector3Int> GetCoordsList() {
        List<Vector3Int> coordsList = new List<Vector3Int>();
        for (int x = minCoord.x; x <= maxCoord.x; x++) {
            for (int y = minCoord.y; y <= maxCoord.y; y++) {
                for (int z = minCoord.z; z <= maxCoord.z; z++) {
                    coordsList.Add(new Vector3Int(x, y, z));
                }
            }
        }
        return coordsList;
    }

    public virtual void OnDrawGizmosSelected() {
        if (boxColliderCoords != null) {
            DrawWireCube(Color.blue, BackBottomLeftInt, FrontTopRightInt); //direction box
        }

    }

    /// <summary>
    /// The corners are read as world positions. Subtracting transform.position moves the centre
    /// into the zone's local space before the local-to-world matrix is applied, and the matrix is
    /// reset to identity afterwards so later gizmos are unaffected.
    /// </summary>
    public void DrawWireCube(Color color, Vector3Int backtBottomLeftInt, Vector3Int frontTopRightInt) {
        Vector3 backBottomLeftWorldPos = backtBottomLeftInt;
        Vector3 frontTopRightWorldPos = frontTopRightInt;

        var center = Vector3.Lerp(backBottomLeftWorldPos, frontTopRightWorldPos, 0.5f);
        Vector3 dimensions = new Vector3(
            Mathf.Abs(frontTopRightWorldPos.x - backBottomLeftWorldPos.x),
            Mathf.Abs(frontTopRightWorldPos.y - backBottomLeftWorldPos.y),
            Mathf.Abs(frontTopRightWorldPos.z - backBottomLeftWorldPos.z)
        );
        var matrix = transform.localToWorldMatrix;
        Gizmos.matrix *= matrix;
        Gizmos.color = color;
        Gizmos.DrawWireCube(center - transform.position, dimensions);
        Gizmos.matrix = Matrix4x4.identity;
    }

    [System.Flags]
    public enum Direction {
        None = 0,
        Forward = 2,
        Left = 4,
        Backwards = 8,
        Right = 16,
        Up = 32,
        Down = 64,
        All = 127
    }


    /// <summary>
    /// All matches regardless of triggerDirection; otherwise any shared flag matches. For example,
    /// Forward | Up (34) against Up (32) gives 32 &gt; 0.
    /// </summary>
    public bool DirectionMatch(Direction targetDirection) {
        return targetDirection == Direction.All || ((triggerDirection & targetDirection) > 0);
    }
}
