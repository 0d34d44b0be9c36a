using System.Collections.Generic;
using UnityEngine;

// The HUD row of button prompts above the toolbar.
public class ButtonPromptContainer : MonoBehaviour
{
    public static ButtonPromptContainer instance;

    public List<ButtonPromptItem> buttonPromptList = new List<ButtonPromptItem>();

    public void Awake()
    {
        instance = this;
    }
}
