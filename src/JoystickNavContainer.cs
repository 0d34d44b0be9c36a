using System;
using UnityEngine;

/// <summary>
/// Controller navigation over a row of items (a grid's slots): which item is selected. An index
/// outside the items selects nothing; the owner hears each selection through onSelectItem.
/// </summary>
public class JoystickNavContainer : MonoBehaviour
{
    public bool selectOnAwake;

    public int currentSelectedItemIndex = -1;

    public Action<int> onSelectItem;

    public void SelectItem(int index)
    {
        currentSelectedItemIndex = index;
        onSelectItem?.Invoke(index);
    }

    public void DeselectIfSelected()
    {
        if (currentSelectedItemIndex >= 0)
            SelectItem(-1);
    }

    /// <summary>
    /// Selects the first item, or nothing when something is selected.
    /// </summary>
    public void ToggleFirstObject()
    {
        SelectItem(currentSelectedItemIndex < 0 ? 0 : -1);
    }
}
