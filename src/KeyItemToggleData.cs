using System;

/// <summary>
/// A key item that is on or off.
/// </summary>
public class KeyItemToggleData : KeyItemData
{
    [NonSerialized]
    public bool isOn;

    public override bool Int => isOn;
}
