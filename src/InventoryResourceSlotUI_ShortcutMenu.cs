/*
 * A slot variant for the shortcut bar that adds a highlight mask and toolbar number labels. Its
 * selected look depends on placement: outside an InventoryNavigator, selection lights the selected
 * and number masks directly, while inside one it shows the current GameState shortcut number
 * through SetAsShortcut. Its Set prints the quantity even when it is zero, and its Clear leaves
 * availableBackground as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


// classic inheritance move
public class InventoryResourceSlotUI_ShortcutMenu : InventoryResourceSlotUI 
{
    [SerializeField] public CanvasGroup highlightedMask;
    [SerializeField] public List<CanvasGroup> toolbarIndexMasks;
    [SerializeField] public List<TextMeshProUGUI> toolbarIndexTexts;

    public override void SetSelected(bool selected, bool highlight = false)
    {        
        this.selected = selected;

        // The search starts at the slot rect's grandparent and goes upward, so the slot counts as
        // inside the storage menu when any ancestor from there has an InventoryNavigator.
        if (_rect.parent.parent.GetComponentInParent<InventoryNavigator>() == null)
        {
            for (int i = 0; i < selectedMasks.Count; i++)
                selectedMasks[i].alpha = selected ? 1 : 0;
            
            for (int i = 0; i < toolbarIndexMasks.Count; i++)
				toolbarIndexMasks[i].alpha = selected ? 1 : 0;

			highlightedMask.alpha = highlight ? 1 : 0;
            return;
        }
        
        // Inside the navigator, selecting shows the shared GameState.shortcutIndex instead of a
        // per-slot number.
        if (selected)
            SetAsShortcut(GameState.shortcutIndex);
        else
        {
            for (int i = 0; i < selectedMasks.Count; i++)
                selectedMasks[i].alpha = 0;
            
            for (int i = 0; i < toolbarIndexMasks.Count; i++)
				toolbarIndexMasks[i].alpha = 0;

			// On deselect, the selected and number masks are hidden while the highlight still
			// follows its argument.
			highlightedMask.alpha = highlight ? 1 : 0;
        }
    }


    public override void Set(ResourceInfo info, int quantity, bool grayedOut = false, bool xedOut = false)
    {
        _grayedOut = grayedOut;

        if (info != null)
        {
            _curResourceId = info.GetId();
            _resourceType = info;
            _resourceQuantity = quantity;

            if (xedOut)
            {
                xCanvasGroup.alpha = 1f;
                return;
            }

            // Support multiple icons in slot
            for (int i = 0; i < resourceIcons.Count; i++)
                resourceIcons[i].sprite = resourceType.GetSprite();
            

            // Unlike the base Set, a quantity of 0 is printed as "0".
            for (int i = 0; i < resourceCountTexts.Count; i++) // Support multiple quantity texts in slot
                resourceCountTexts[i].text = quantity.ToString();
            

            // Alpha management
            coloredMask.alpha = 1f;
            grayedOutMask.alpha = 0f;
            xCanvasGroup.alpha = 0f;
        }
        else
        {
            Clear();
        }
    }


    /// <summary>
    /// This overload calls the override with xedOut false and then applies the toolbar number.
    /// </summary>
    public void Set(ResourceInfo info, int quantity, bool grayedOut = false, int toolbarIndex = -1)
    {
        Set(info, quantity, grayedOut, xedOut: false);

        for (int i = 0; i < toolbarIndexMasks.Count; i++)
        {
			// toolbarIndexTexts is indexed with the mask list's count, so both lists need the same
			// length. The masks show for any index of 0 or more, and the raw index is written, so
			// 2 prints "2".
			toolbarIndexMasks[i].alpha = !(toolbarIndex < 0) ? 1 : 0;	
            toolbarIndexTexts[i].text = toolbarIndex.ToString();
        }
    }


    /// <summary>
    /// Marks the slot as the current shortcut.
    /// </summary>
    public void SetAsShortcut(int index = -1)
    {
        // Alpha management
        for (int i = 0; i < selectedMasks.Count; i++)
            selectedMasks[i].alpha = 1;
		
        // The number masks show only for indices 0 through 8.
        for (int i = 0; i < toolbarIndexMasks.Count; i++)
        	toolbarIndexMasks[i].alpha = index >= 0 && index <= 8 ? 1 : 0;

        highlightedMask.alpha = highlight ? 1 : 0;

        // Labels are one-based and wrap at 9: index 0 shows "1", 7 shows "8", and 8 shows "0",
        // while a negative index blanks the text.
        for (int i = 0; i < toolbarIndexTexts.Count; i++)
            toolbarIndexTexts[i].text = index < 0 ? "" : (index + 1) % 9 + "";
    }


    /// <summary>
    /// This matches the base Clear except that availableBackground keeps its alpha.
    /// </summary>
    public override void Clear()
    {
        _curResourceId = -1;
        _resourceType = null;
        _resourceQuantity = 0;

        // Support multiple icons in slot
        for (int i = 0; i < resourceIcons.Count; i++)
            resourceIcons[i].sprite = null;
        
        for (int i = 0; i < resourceCountTexts.Count; i++) // Support multiple quantity texts in slot
            resourceCountTexts[i].text = "";

        // Alpha management
        coloredMask.alpha = 0;
        grayedOutMask.alpha = 0;

        xCanvasGroup.alpha = 0f;
    }
}
