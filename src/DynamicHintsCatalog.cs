// The situations the dynamic hints react to.
public enum DynamicHintsCatalog
{
    PickaxeUsed,
}
