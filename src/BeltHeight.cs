// The level a belt runs at.
public enum BeltHeight
{
    Lower,
    Upper,
}
