using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Link from a belt to whatever it feeds or is fed by: another belt, a machine port, or a depot
/// connection point. It compares equal to refs as well as to other connections.
/// </summary>
[Serializable]
public struct ConveyorConnection : IEquatable<GenericMachineInstanceRef>, IEquatable<IMachineInstanceRef>, IEquatable<ConveyorConnection>
{
	public GenericMachineInstanceRef machineRef;

	/// <summary>
	/// Selects which connector on the target machine is used. Plain belts use 0.
	/// </summary>
	public int connectorIndex;

	/// <summary>
	/// Shared sentinel for "not connected". Check it with IsValid rather than by comparing fields.
	/// </summary>
	public static readonly ConveyorConnection INVALID_REFERENCE;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(GenericMachineInstanceRef newMachineRef, int index = 0) : this()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(MachineInstanceRef<ConveyorInstance> newMachineRef) : this()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(in MachineInstanceRef<ConveyorInstance> newMachineRef)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(in GenericMachineInstanceRef newMachineRef, int index = 0)
	{
	}

	/// <summary>
	/// Depots link through a grid point. The connector is derived from connectionPoint.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConveyorConnection(MachineInstanceRef<TransitDepotInstance> depotRef, Vector3Int connectionPoint) : this()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<T> Cast<T>() where T : struct, IMachineInstance<T>
	{
		return default(MachineInstanceRef<T>);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsConveyor()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsPort()
	{
		return default(bool);
	}

	/// <summary>
	/// maxPos limits how far along the belt incoming items may be placed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryHandleIncomingFromConnectedOutputPort(float maxPos, ref ConveyorInstance belt)
	{
	}

	/// <summary>
	/// Returns false when the intake port does not take the item, so the belt keeps it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryHandleOutgoingIntoIntakePort(int resId, float offsetPos)
	{
		return default(bool);
	}

	/// <summary>
	/// isIntakePort tells which side of the link this belt is. myRef lets the other side refer back
	/// to it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PropagateConnectionState(bool isIntakePort, MachineInstanceRef<ConveyorInstance> myRef)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsValid()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(ConveyorConnection other)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(GenericMachineInstanceRef other)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(IMachineInstanceRef other)
	{
		return default(bool);
	}
}
