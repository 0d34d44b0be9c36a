using System;

/// <summary>
/// A key item holding a string value; null means unset.
/// </summary>
public class KeyItemStringData : KeyItemData
{
    [NonSerialized]
    public string value;

    public override bool Int => int.TryParse(value, out var number) && number != 0;
}
