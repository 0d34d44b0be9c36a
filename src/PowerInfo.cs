using System;

[Serializable]
public struct PowerInfo
{
    /// <summary>
    /// Power received this tick, in kW.
    /// </summary>
    public int input;
    public int powerStored;
    public float omega;
}
