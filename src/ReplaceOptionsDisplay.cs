using UnityEngine;

// The replace tool's option menu and change summary on the HUD. It keeps what it was last told
// to show; nothing is drawn here.
public class ReplaceOptionsDisplay : MonoBehaviour
{
    public static ReplaceOptionsDisplay Instance { get; private set; }

    public GenericMachineInstanceRef machine;

    public ReplaceTool.ChangeState summary;

    public string errorMessage;

    // The options of the held replace tool's current group, refreshed by RefreshModMenu.
    public ReplaceGroup.ReplaceOption[] options = new ReplaceGroup.ReplaceOption[0];

    public int selectedIndex = -1;

    public void Awake()
    {
        Instance = this;
    }

    public void RefreshModMenu()
    {
        var tool = ReplaceTool.SelectedInstance;
        var group = tool != null ? tool.CurrentReplaceGroup : null;
        options = group != null ? group.Options : new ReplaceGroup.ReplaceOption[0];
        selectedIndex = tool != null ? tool.SelectedReplacementIndex : -1;
    }

    public void UpdateSummary(GenericMachineInstanceRef machineRef, ReplaceTool.ChangeState state)
    {
        machine = machineRef;
        summary = state;
    }

    public void Error(string message)
    {
        errorMessage = message;
    }
}
