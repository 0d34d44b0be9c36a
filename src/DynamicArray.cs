public static class DynamicArray<T>
{
    /// <summary>
    /// Resizes to length, keeping what fits; a null array is created.
    /// </summary>
    public static void Resize(ref T[] array, int length)
    {
        System.Array.Resize(ref array, length);
    }
}
