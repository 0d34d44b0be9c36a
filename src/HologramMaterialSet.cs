/// <summary>
/// An empty serializable class; Unity can store it as a field.
/// </summary>
[System.Serializable]
public class HologramMaterialSet
{
}
