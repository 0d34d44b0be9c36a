/*
 * Checks the grid cells of the chunks around the parent progression source for a machine on a
 * power network whose cell is recorded in the power table for machineType. Only PowerCube, Axle
 * and Interconnect have tables here, so any other machineType never yields true.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[ConditionCategory("Energy")]
public class OnMachineTypeHasPower : SimpleIfCondition
{
    [SerializeField] public MachineTypeEnum machineType;

    public override string name => "On Machine Type Has Power";
    
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        ref var list = ref StaticLibrary.MachineTypeGrid;

        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);

            foreach (var g in gridIndices) {
                if (list[g] == null)
                    continue;

                // Only the first non-null machine in a cell is asked about its network. The break
                // ends the scan after it, so later machines in the same cell are not consulted.
                bool machineHasPower = false;
                for (int i = 0; i < list[g].Count; i++) {
                    if (list[g][i] == null)
                        continue;

                    machineHasPower = list[g][i].HasAttachedNetwork();
                    break;
                }

                if (!machineHasPower)
                    continue;

                // Each static table is keyed by grid hash, so the cell g itself must appear in the
                // table of the chosen type.
                if (machineType == MachineTypeEnum.PowerCube && PowerCube.machinesWithCubePower.ContainsKey(g))
                    return true;

                if (machineType == MachineTypeEnum.Axle && Axle.machinesWithAxlePower.ContainsKey(g))
                    return true;

                if (machineType == MachineTypeEnum.Interconnect && Interconnect.machinesWithInterconnectPower.ContainsKey(g))
                    return true;
            }
        }

        return false;
    }
}
