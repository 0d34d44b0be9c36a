/*
 * Pairs a resource with a quantity; IsValid checks only the resource, never the quantity.
 */
using System.Runtime.CompilerServices;

public class IngredientInfo {
    public ResourceInfo ingredient;
    public int quantity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValid() {
        return ingredient != null;
    }
}
