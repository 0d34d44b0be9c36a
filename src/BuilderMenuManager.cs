using System.Collections.Generic;

// The build menu's view of the buildable machines (GameDefines.buildableResources).
public class BuilderMenuManager
{
    public static BuilderMenuManager instance { get; } = new BuilderMenuManager();

    public List<BuilderInfo> allBuilderInfos
    {
        get { return GameDefines.instance.buildableResources; }
    }

    public BuilderInfo FindInfoById(int id)
    {
        return allBuilderInfos.Find(info => info.id == id);
    }

    // True for machine types that craft from schematics recipes (a machine listed under a crafting method).
    public bool IsModelSchematicsMachineType(MachineTypeEnum machineType)
    {
        foreach (List<BuilderInfo> machines in GameDefines.instance._craftMachinesByType.Values)
        {
            foreach (BuilderInfo machine in machines)
            {
                if (machine != null && machine.GetInstanceType() == machineType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Button prompts that depend on what is being built are keyed by the builders' names.
    public string GetButtonPromptKeyFromTags(List<BuilderInfo> builderInfos)
    {
        List<string> names = builderInfos.ConvertAll(info => info.name);
        return string.Join(",", names);
    }
}
