/*
 * Adds up transit cable length between friending transit depots and compares it with
 * distanceAmount. Progress starts from the position pairs stored in the local build location info.
 * It then queries transit cable elements within 100 units of the parent's chunk in each of four
 * hierarchy banks and adds the tip-to-tip length of each qualifying cable. Evaluate and the
 * progress bar both use that total.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Monorail")]
public class OnTransitCableDistance : ProgressionCondition
{
    [Tooltip("The distance amount")]
    [SerializeField] public float distanceAmount;

    public override string name => "On Transit Cable Distance"; 

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        float amt = Progress(otherConditions);
        return amt >= distanceAmount;
    }

    public override bool showProgressBar => true;

    public override int progressMax => (int)distanceAmount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk chunk = CoreHelper.GetChunk(parentProgressionSource.transform.position);
        TerrainChunk terragenChunk = null;
        // Only chunks that are in the terrain are cast, so terragenChunk stays null elsewhere and
        // adjacent chunks are not refreshed.
        if (CoreHelper.ChunkInTerrain(chunk)) terragenChunk = chunk as TerrainChunk;

        var one = BuildLocationData.instance.localInfo.transitFriendingOnePos;
        var two = BuildLocationData.instance.localInfo.transitFriendingTwoPos;
        float totalDistance = 0f;

        // Each stored pair adds its straight-line distance, with one[i] paired with two[i] at the
        // same index.
        if (one != null) {
            for (int i = 0; i < one.Count; i++) {
                totalDistance += Vector3.Distance(one[i].To3D(), two[i].To3D());
            }
        }

        BuiltElement rbe = null;
        // A pooled list, reused across the bank queries and returned to the pool after the loop.
        var listBe = ListPool<TransitCableElement>.Claim();

        // The query uses the transit cable filter and a 100 unit range, returns one entry per
        // element, allows several per chunk and requires the loading range.
        ElementQuery query = new() {
            filter = BuiltElementUtilities.GetFilterFromName("TransitCable"),
            genericOptions = new() {
                range = 100f,
                groupBy = ElementQuery.GenericQueryOptions.GroupBy.Element,
                onePerChunk = false, requireInLoadingRange = true,
                obeyElementChunkArrangement = true
            },
            resultOptions = new() {passthrough = false},
            customOptions = rbe
        };

        bool badChunk = false;
        // Banks 0 to 3 are queried in turn with the same query and result list.
        for (int i = 0; i < 4; i++) {
            var hLookup = BuiltElementHierarchy.instance.GetHierarchyLookupForIndex((BuiltElementHierarchyBank)i);
            var queryResult = hLookup.ElementsNearPoint(query, chunk.transform.position, listBe);

            if (terragenChunk != null) {
                badChunk |= CoreUtils.RefreshAdjacentChunks(terragenChunk, chunk.chunkSize + 3f, out _, out _);
            }
            
            if (queryResult == PickupableElementQueryResult.Successful) {
                for (int e = 0; e < listBe.Count; e++) {
                    // Inactive elements are skipped before their first active instance is read.
                    if (!listBe[e].IsStateActive()) continue;

                    var active = listBe[e].GetFirstActiveInstance();

                    var go = active.gameObject;
                    var point = go.GetComponent<TransitCableScanPoint>();

                    if (point == null) continue;

                    if (point.myCable == null) continue;

                    point.myCable.FriendingValue(out var earlyOut);
                    if (earlyOut) continue;

                    // A cable counts only when both of its tips hold a transit depot.
                    if (point.myCable.tipA.ContainerHasMachineType(MachineTypeEnum.TransitDepot) && point.myCable.tipB.ContainerHasMachineType(MachineTypeEnum.TransitDepot)) {
                        point.myCable.tipA.GetContainerMachineType(MachineTypeEnum.TransitDepot, out var depotA);
                        point.myCable.tipB.GetContainerMachineType(MachineTypeEnum.TransitDepot, out var depotB);

                        depotA.CondOut(out TransitDepotInstance a, out earlyOut);
                        if (earlyOut) continue;
                        depotB.CondOut(out TransitDepotInstance b, out earlyOut);
                        if (earlyOut) continue;

                        // Both depots must be friending machines, and their friendingAgreement
                        // values must differ.
                        if (!a.isFriendingMachine || !b.isFriendingMachine)
                            continue;

                        if (a.friendingAgreement == b.friendingAgreement) continue;

                        // For example, tips at (0,0,0) and (30,0,40) add 50 to the total.
                        totalDistance += (point.myCable.tipA.Position - point.myCable.tipB.Position).magnitude;
                    }
                }
            }
        }

        // Relinquished after all four banks so the pooled list is not held past this call.
        listBe.Relinquish();
        return totalDistance;
    }
}
