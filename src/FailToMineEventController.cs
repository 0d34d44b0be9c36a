using System.Collections.Generic;

// Materials a tool failed to mine, one stat per material.
public class FailToMineEventController
{
    public List<FailToMineStat> totalOffenceStatEvent = new List<FailToMineStat>();
}
