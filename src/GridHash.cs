// Fixed slots of the machine grid.
public static class GridHash
{
    public const int Planter = 0;

    public const int Count = 1;
}
