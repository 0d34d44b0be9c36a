using System.Collections.Generic;

// Hints shown as the player learns things: keeps the state of each hint situation.
public static class DynamicHintsSystem
{
    public static Dictionary<DynamicHintsCatalog, bool> states = new Dictionary<DynamicHintsCatalog, bool>();

    public static void UpdateState(DynamicHintsCatalog hint, bool state)
    {
        states[hint] = state;
    }
}
