using System;
using UnityEngine;

// One button prompt of the HUD; named after its action (see the "Button Mappings" prefab).
public class ButtonPromptItem : MonoBehaviour
{
    // When the prompt shows: _preTag is the build-menu key it belongs to (BuilderMenuManager.GetButtonPromptKeyFromTags).
    [Serializable]
    public class ConditionPref
    {
        public string _preTag;
    }

    public ConditionPref conditionPref = new ConditionPref();
}
