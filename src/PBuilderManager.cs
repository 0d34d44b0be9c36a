/*
 * Holds one Inspector-assigned ProceduralBuilder per placement mode, reachable from other code
 * through a static instance that Awake sets.
 */
using UnityEngine;

/// <summary>
/// The scene's placement tools, one per build mode or builder type.
/// </summary>
public class PBuilderManager : MonoBehaviour
{
    /// <summary>
    /// Null until Awake runs; if several managers wake, the last one to wake is the one kept.
    /// </summary>
    public static PBuilderManager instance;

    /// <summary>
    /// No builder field is filled or checked here, so one left unassigned in the scene stays null
    /// for callers.
    /// </summary>
    public ProceduralBuilder HorizontalPlaneBuilder;
    public ProceduralBuilder HorizontalLineBuilder;
    public ProceduralBuilder VerticalPlaneBuilder;
    public ProceduralBuilder VerticalLineBuilder;
    public ProceduralBuilder DiagonalPlaneBuilder;
    public ProceduralBuilder DiagonalLineBuilder;
    public ProceduralBuilder ConveyorBuilder;
    public ProceduralBuilder WaterWheelBuilder;
    public ProceduralBuilder DrillOverlapBuilder;
    public ProceduralBuilder StairsBuilder;
    public ProceduralBuilder FloorBuilder;
    public ProceduralBuilder MassTransitNodesBuilder;
    public ProceduralBuilder ResearchLabBuilder;
    public ProceduralBuilder HighVoltageCableBuilder;
    public ProceduralBuilder PowerGeneratorBuilder;
    public ProceduralBuilder ExplosiveBuilder;
    public ProceduralBuilder StructureBuilder;
    public ProceduralBuilder MultiPlaceBuilder;
    public ProceduralBuilder MachineInstanceBuilder;

    void Awake()
    {
        instance = this;
    }
}
