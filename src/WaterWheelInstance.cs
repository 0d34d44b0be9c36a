// A water wheel: its grid cell and the water it draws on.
public class WaterWheelInstance
{
    public int gridIndex;
    public ResourceDependency resDependency;
}
