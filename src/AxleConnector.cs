/*
 * Tracks the links from one axle-type machine to neighbouring machines and rebuilds a shared
 * ConnectionGroup from them. RegisterForConnections and UpdatePortReference raise
 * needRefreshConnections. SimUpdate then calls RefreshConnections, which does nothing unless that
 * flag is set. A refresh clears the group, checks each link with CheckConnectionState, adds each
 * surviving linked machine to connectedMachines, and recomputes connectionsRatio.
 * CheckConnectionState can drop a link and raise the flag again, so a change found during one
 * refresh is picked up on the next SimUpdate.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;
using System.Numerics;

public class AxleConnector {
    public GenericMachineInstanceRef genericInstRef;
    public bool hasRegisteredConnections;
    /// <summary>
    /// One entry per port of this machine; an entry whose connectedMachinePortNumber is -1 takes no
    /// part in the chain.
    /// </summary>
    public ConnectionInfo[] connections;
    public bool needRefreshConnections;
    public int maxAxleExtensionAmount;
    public ConnectionGroup connectionGroup;

    /// <summary>
    /// Passes through the reference returned by GetGridInfo for genericInstRef.index, so writes
    /// through gridInfo land wherever that reference points rather than on a copy.
    /// </summary>
    public ref GridInfo gridInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ref genericInstRef.def.GetGridInfo(genericInstRef.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate() {
        RefreshConnections();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearConnections() {
        // Before registration the group is left untouched. Clear resets every field to its
        // default, which also drops the connectedMachines list to null; TraverseConnectionChain
        // creates a new list on demand.
        if (!hasRegisteredConnections)
            return;
        connectionGroup.Clear();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterForConnections() {
        // Runs only once: later calls do nothing while hasRegisteredConnections stays true, and
        // nothing happens at all while the instance ref has no definition.
        if (!hasRegisteredConnections && genericInstRef.def != null) {
            hasRegisteredConnections = true;
            needRefreshConnections = true;
            for (int i = 0; i < connections.Length; i++) {
                // Forget the definition of every stored link; the raised refresh flag makes the
                // next RefreshConnections check all of them again.
                connections[i].connectedMachineRef.def = null;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePortReference(GenericMachineInstanceRef newMachineRef, int newPortNum, ref ConnectionInfo conn, bool performClear = true) {
        // The port number is written even when the reference is unchanged and performClear is
        // false, and in that case nothing else happens.
        conn.connectedMachinePortNumber = newPortNum;
        //If the new reference is different the port needs to be cleared
        if (!newMachineRef.Equals(conn.connectedMachineRef) || performClear) {
            conn.connectedMachineRef = newMachineRef;
            CheckConnectionState(ref conn);
            if (performClear) {
                needRefreshConnections = true;
                ClearConnections();
            }
            needRefreshConnections = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePortReference(GenericMachineInstanceRef newMachineRef, int newPortNum, int myPortIndex, bool performClear = true) {
        // Unlike the overload above, this one stores newPortNum in the ref's portIndex rather than
        // in connectedMachinePortNumber, and it always replaces the stored reference.
        ref var con = ref connections[myPortIndex];
        var newPortRef = newMachineRef;
        newPortRef.portIndex = newPortNum;
        con.connectedMachineRef = newPortRef;
        CheckConnectionState(ref con);
        if (performClear) {
            needRefreshConnections = true;
            ClearConnections();
        }
        needRefreshConnections = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshConnections() {
        if (needRefreshConnections) {
            // The flag is cleared before the loop, so if CheckConnectionState drops a link and
            // sets the flag again, the next call refreshes once more.
            needRefreshConnections = false;
            connectionGroup.Clear();

            for (int i = 0; i < connections.Length; i++) {
                ref var conn = ref connections[i];
                CheckConnectionState(ref conn);
                // CheckConnectionState has already set the port number of an invalid link to -1,
                // so skipping here leaves it out of the group.
                if (!conn.connectedMachineRef.valid)
                    continue;
                //If connection is validated it starts the chain
                if (conn.connectedMachinePortNumber != -1)
                    TraverseConnectionChain(conn.connectedMachineRef, conn.connectedMachinePortNumber);
            }
            // Recomputed after every rebuild, including one that found no links.
            connectionGroup.UpdateConnectionsRatio();
            return;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckConnectionState(ref ConnectionInfo conn) {
        // An invalid ref only loses its port number. On the server, links to machines whose type
        // has no Connector value, or has a MiningDrill or Pumpjack value, are dropped: the
        // definition and port number are cleared and a refresh is scheduled.
        var otherAxleObj = conn.connectedMachineRef;
        if (!otherAxleObj.valid) {
            conn.connectedMachinePortNumber = -1;
        }
        else if (ServerManager.isServer && (!otherAxleObj.def.typeIndex.HasInstanceValue(MachineInstanceValueType.Connector)
            || otherAxleObj.def.typeIndex.HasInstanceValue(MachineInstanceValueType.MiningDrill)
            || otherAxleObj.def.typeIndex.HasInstanceValue(MachineInstanceValueType.Pumpjack)
        )) {
            conn.connectedMachineRef.def = null;
            conn.connectedMachinePortNumber = -1;
            needRefreshConnections = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateConnectionGroup() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TraverseConnectionChain(GenericMachineInstanceRef machine, int portIndex) {
        // The chain reaches as far as this machine's own links: each linked machine joins once.
        connectionGroup.connectedMachines ??= new List<GenericMachineInstanceRef>();
        if (!connectionGroup.connectedMachines.Contains(machine))
            connectionGroup.connectedMachines.Add(machine);
    }

    public struct ConnectionGroup {
        public float torqueDemand;
        public float torqueProduction;
        public int numberOfPowerConverters;
        public int numberOfWaterWheels;
        public List<GenericMachineInstanceRef> connectedMachines;
        public float connectionsRatio;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            // Replaces the whole struct with its default: zero torque and counts, a null
            // connectedMachines list and a connectionsRatio of 0.
            this = default(ConnectionGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateConnectionsRatio() {
            // With a powerRatio of 1, the stored ratio is production over demand, or 1 when demand
            // is zero, as it is right after Clear.
            connectionsRatio = GetEfficiencyMultiplier(1f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetEfficiencyMultiplier(float powerRatio) {
            // Zero demand returns powerRatio unchanged and avoids dividing by zero. Otherwise the
            // torque ratio scales it: production 30 and demand 60 with powerRatio 0.8 give 30 / 60
            // * 0.8 = 0.4.
            if (torqueDemand == 0)
                return powerRatio;
            return torqueProduction / torqueDemand * powerRatio;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectionGroup Clone() {
            // The list is copied into a new List, so adding to the clone's connectedMachines
            // leaves this group's list alone; a null list stays null.
            return new ConnectionGroup {
                torqueDemand = torqueDemand,
                torqueProduction = torqueProduction,
                numberOfPowerConverters = numberOfPowerConverters,
                numberOfWaterWheels = numberOfWaterWheels,
                connectedMachines = connectedMachines == null ? null : new List<GenericMachineInstanceRef>(connectedMachines),
                connectionsRatio = connectionsRatio,
            };
        }
    }
    public struct ConnectionInfo {
        public Vector3Int connectionSpot;
        public GenericMachineInstanceRef connectedMachineRef;
        /// <summary>
        /// -1 marks a link that RefreshConnections skips.
        /// </summary>
        public int connectedMachinePortNumber;
        public int myPortIndex;
    }
}
