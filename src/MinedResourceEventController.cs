using System.Collections.Generic;

// Running totals of mined resources: drilled amounts and depleted vein voxels, one entry per resource.
public static class MinedResourceEventController
{
    public static List<DrillStats> totalDrillingResources = new List<DrillStats>();
    public static List<DrillStats> totalDisplacedResources = new List<DrillStats>();
}
