using System;

// The builder for plain machines placed one at a time.
[Serializable]
public class MachineInstanceDefaultBuilder : ProceduralBuilder
{
    // Sets up a freshly built instance before it is stored.
    public delegate void UpdateInstanceFunc<T>(ref T instance);
}
