public static class SelectionManager
{
    /// <summary>
    /// The selected machine, or a default (invalid) ref once it is gone.
    /// </summary>
    public static GenericMachineInstanceRef GetMachineByRef(GenericMachineInstanceRef selection)
    {
        return selection.IsValidInstance() ? selection : default;
    }
}
