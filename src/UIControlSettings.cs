using UnityEngine;

// Gamepad navigation state of the open menu.
public class UIControlSettings : MonoBehaviour
{
    public static UIControlSettings i { get; private set; }

    // True while a category of the menu has the gamepad focus.
    public bool hasCategorySelected;

    public GameObject selected;

    public void Awake()
    {
        i = this;
    }

    // Puts the gamepad focus back on the selected element.
    public void UpdateSelected()
    {
        if (selected != null && !selected.activeInHierarchy)
            selected = null;
    }
}
