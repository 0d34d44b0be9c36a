/// <summary>
/// A menu for one machine of type T; machineRef is the machine it shows.
/// </summary>
public abstract class MachineMenuUI<T> : UIMenu where T : struct, IMachineInstance<T>
{
	public GenericMachineInstanceRef machineRef;

	public abstract MachineTypeEnum GetMachineEnumType();

	public override void Start()
	{
		UIManager.instance.RegisterMachineMenu(this, GetMachineEnumType());
		Init();
	}

	public virtual void Init()
	{
		menuCG.SetCGActive(false);
	}

	public virtual void Open(in MachineInstanceRef<T> machineRef)
	{
		this.machineRef = machineRef.genericRef;
		selectTransform.machineId = machineRef.genericRef.instanceId;
		OpenMenuUI();
	}
}
