/// <summary>
/// Five crafting methods, each named after a machine kind.
/// </summary>
public enum CraftingMethod
{
    Assembler,
    Smelter,
    BlastSmelter,
    Thresher,
    Planter
}
