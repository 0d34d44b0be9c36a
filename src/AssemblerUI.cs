/// <summary>
/// The assembler's menu.
/// </summary>
public class AssemblerUI : MachineMenuUI<AssemblerInstance>
{
	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.Assembler;
	}

	/// <summary>
	/// Points the menu at the assembler with this instance id.
	/// </summary>
	public void SetMenuUnitID(uint instanceId)
	{
		selectTransform.machineId = instanceId;
	}
}
