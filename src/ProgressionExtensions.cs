using UnityEngine;

// Small helpers the quest conditions call on values.
public static class ProgressionExtensions
{
    // Passes the value on; earlyOut is set when there is no value.
    public static void CondOut<T>(this T value, out T result, out bool earlyOut)
    {
        result = value;
        earlyOut = value == null;
    }

    public static Vector3 To3D(this Vector3Int cell)
    {
        return cell.ToVector3();
    }
}
