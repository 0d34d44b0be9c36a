using System.Collections.Generic;

// A production terminal in the world and the unlock level it has been raised to.
public class ProductionTerminalInstance
{
    public static List<ProductionTerminalInstance> activeTerminal = new List<ProductionTerminalInstance>();

    public ProductionTerminalDefinition definition;
    public int unlockLevel;
}
