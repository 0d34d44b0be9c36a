/*
 * Links one end of a belt to another machine: machineRef, plus for non-belt machines the connector
 * whose inventory is used. Belts pull items in through TryHandleIncomingFromConnectedOutputPort
 * and push them out through TryHandleOutgoingIntoIntakePort. PropagateConnectionState writes the
 * matching reverse link on a neighbouring belt or hub so both ends agree. Equality compares both
 * the ref and the connector index, or only the ref when compared with a GenericMachineInstanceRef.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct ConveyorConnection : IEquatable<GenericMachineInstanceRef>, IEquatable<IMachineInstanceRef>, IEquatable<ConveyorConnection>
{
	public GenericMachineInstanceRef machineRef;

	public int connectorIndex;

	public static readonly ConveyorConnection INVALID_REFERENCE;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(GenericMachineInstanceRef newMachineRef, int index = 0) : this()
	{
		Set(newMachineRef, index);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(MachineInstanceRef<ConveyorInstance> newMachineRef) : this()
	{
		Set(newMachineRef);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(in MachineInstanceRef<ConveyorInstance> newMachineRef)
	{
		// Connecting to a belt always uses connector index 0.
		Set(newMachineRef.genericRef);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(in GenericMachineInstanceRef newMachineRef, int index = 0)
	{
		machineRef = newMachineRef;
		connectorIndex = index;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(MachineInstanceRef<TransitDepotInstance> depotRef, Vector3Int connectionPoint) : this()
	{
		// The depot's connection points are numbered along its footprint's x then z.
		var grid = depotRef.genericRef.myCommon.myGrid;
		var local = connectionPoint - grid.voxelPos;
		// For dims.x 3 and a local offset of (2,0,1), the index is 2 + 1*3 = 5. Max keeps the row
		// width at least 1.
		Set(depotRef.genericRef, local.x + local.z * Mathf.Max(1, grid.dims.x));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<T> Cast<T>() where T : struct, IMachineInstance<T>
	{
		// The ref is reinterpreted as T without any type check.
		return new MachineInstanceRef<T> { genericRef = machineRef };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsConveyor()
	{
		return IsValid() && machineRef.isBelt;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsPort()
	{
		return IsValid() && !machineRef.isBelt;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryHandleIncomingFromConnectedOutputPort(float maxPos, ref ConveyorInstance belt)
	{
		// A negative maxPos means the receiving belt has no room, so nothing is taken.
		if (maxPos < 0f)
			return;
		if (IsConveyor())
		{
			// A belt hands over its front item once it has run past its end; a hub only to the
			// output whose turn it is.
			ref var source = ref ConveyorInstance.Belt(machineRef);
			if (source.curResCount == 0)
				return;
			// The front item is the last entry of curResPositions.
			var res = source.curResPositions[source.curResCount - 1];
			if (res.beltPos < source.myLength)
				return;
			if (source.isHub)
			{
				// Hubs hand out items in turn. With numHubConns 3 and giveIndex 2, the next turn
				// goes to index 0.
				int giveIndex = source.GetValidHubOutputIndex(source.nextGiveIndex);
				if (giveIndex < 0 || source.hubConns[giveIndex].machineRef != belt.commonInfo.myGenericRef)
					return;
				source.nextGiveIndex = (giveIndex + 1) % source.numHubConns;
			}
			source.RemoveResAt(source.curResCount - 1);
			// Any distance past the source's end carries over, capped at maxPos. With myLength 1,
			// beltPos 1.3 and maxPos 0.2, the item arrives at 0.2.
			res.beltPos = Mathf.Min(res.beltPos - source.myLength, maxPos);
			// Index 0 is the back of the receiving belt, where new items enter.
			belt.AddResAt(res, 0);
		}
		else if (IsPort() && machineRef.list.GetSourceDef().GetInventory(machineRef.index, connectorIndex).TryTake(belt.commonInfo.myGrid.voxelPos, out var stack))
		{
			belt.AddResAt(new ResTransportData { resType = stack.resId, beltPos = 0f }, 0);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryHandleOutgoingIntoIntakePort(int resId, float offsetPos)
	{
		// Offers one unit of resId to the port's connector inventory.
		return machineRef.list.GetSourceDef().GetInventory(machineRef.index, connectorIndex).TryAdd(resId, false, 1, out _);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PropagateConnectionState(bool isIntakePort, MachineInstanceRef<ConveyorInstance> myRef)
	{
		// Ports hold no link back, so only belts are updated.
		if (!IsConveyor())
			return;
		ref var other = ref ConveyorInstance.Belt(machineRef);
		if (other.isHub)
		{
			// When this link is the caller's intake, the other machine feeds the caller, so a hub
			// records the caller as an output and a plain belt sets its main output to the caller.
			other.UpdateHubConnState(myRef.genericRef, isIntakePort ? ConveyorInstance.HubConnType.Output : ConveyorInstance.HubConnType.Input);
		}
		else if (isIntakePort)
		{
			other.mainOutputRef = new ConveyorConnection(myRef);
			other.canUseOutputRef = true;
		}
		else
		{
			other.mainInputRef = new ConveyorConnection(myRef);
			other.canUseInputRef = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsValid()
	{
		return machineRef.IsValid;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(ConveyorConnection other)
	{
		return machineRef == other.machineRef && connectorIndex == other.connectorIndex;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(GenericMachineInstanceRef other)
	{
		// The connector index is ignored in this comparison.
		return machineRef == other;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(IMachineInstanceRef other)
	{
		// No machine ref type here implements IMachineInstanceRef, so none compares equal.
		return false;
	}
}
