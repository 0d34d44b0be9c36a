// Whether a gate machine's bloom is open.
public enum BloomType
{
    OFF,
    ON,
}
