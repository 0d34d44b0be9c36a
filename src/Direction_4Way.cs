/// <summary>
/// Four compass directions, with None first as the default value.
/// </summary>
public enum Direction_4Way
{
	None,
	East,
	West,
	North,
	South
}
