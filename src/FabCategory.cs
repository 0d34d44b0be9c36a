/// <summary>
/// Which fabricator makes a resource; None for resources that no fabricator makes.
/// </summary>
public enum FabCategory
{
    None,
    Machines,
    Resources
}
