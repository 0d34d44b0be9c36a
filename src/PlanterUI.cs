/// <summary>
/// The planter's menu.
/// </summary>
public class PlanterUI : MachineMenuUI<PlanterInstance>
{
	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.BioPlanter;
	}
}
