/*
 * Holds one inventory slot's visuals along with the resource id, type and quantity it shows. Set
 * stores the resource and redraws the icons, count texts and masks, and falls back to Clear when
 * the resource is null. Clear resets the stored data and hides the visuals, and the limit and
 * selection masks are toggled separately by their own methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryResourceSlotUI : MouseInteraction 
{
    //Info about what resource is represented
    public int _curResourceId = -1;
    /// <summary>
    /// An id of -1 means empty. Set assigns _resourceType, but resourceType below looks the type up
    /// by id instead.
    /// </summary>
    public ResourceInfo _resourceType;
    
    [SerializeField] public CanvasGroup coloredMask;
    [SerializeField] public CanvasGroup grayedOutMask;
    [SerializeField] public CanvasGroup availableBackground;
    [SerializeField] public CanvasGroup slotLimitedMask;
    [SerializeField] public CanvasGroup slotLimitSelector;

    [SerializeField] public List<Image> resourceIcons;
    [SerializeField] public List<CanvasGroup> selectedMasks;
    [SerializeField] public List<TextMeshProUGUI> resourceCountTexts;

    [SerializeField] public RectTransform _rect;

    [Header("Mouse & Keyboard UI")]
    [SerializeField] public CanvasGroup xCanvasGroup;

    public bool _grayedOut = false;

    public bool _needsToClear = false;

    public int  curResourceId => _curResourceId;
    /// <summary>
    /// Any id of 0 or more counts as set; Clear puts it back to -1.
    /// </summary>
    public bool hasResourceSet => curResourceId >= 0;

    public ResourceInfo resourceType
    {
        // GetValueOrDefault yields null when the id is not in the map.
        get => ResourceInfoUtility.ResourceLookupMap.GetValueOrDefault(_curResourceId);
    }
    
    public RectTransform rect   => _rect;
    public bool grayedOut       => _grayedOut;
    public bool needsToClear    => _needsToClear;

    public int _resourceQuantity;
    public int resourceQuantity => _resourceQuantity;

    /// <summary>
    /// Every selected mask is switched together to fully shown or hidden.
    /// </summary>
    public virtual void SetSelected(bool selected, bool highlight = false)
    {
        this.selected = selected;

        for (int i = 0; i < selectedMasks.Count; i++)
            selectedMasks[i].alpha = selected ? 1 : 0;
    }


    public void SetSlotLimitMask(bool on)
    {
		slotLimitedMask.alpha = on ? 1 : 0;
    }


    public void SetSlotLimitSelector(bool on)
    {
		slotLimitSelector.alpha = on ? 1 : 0;
    }


    public virtual void Set(ResourceInfo info, int quantity, bool grayedOut = false, bool xedOut = false)
    {
        _grayedOut = grayedOut;

        if (info != null)
        {
            // The id, type and quantity are stored before the X check, so a crossed-out slot still
            // reports its resource.
            _curResourceId = info.GetId();
            _resourceType = info;
            _resourceQuantity = quantity;

            // A crossed-out slot shows only the X. Icons, counts and masks keep their previous
            // look; the next normal Set hides the X again.
            if (xedOut)
            {
                xCanvasGroup.alpha = 1f;
                return;
            }

            // Support multiple icons in slot
            for (int i = 0; i < resourceIcons.Count; i++)
                resourceIcons[i].sprite = resourceType.GetSprite();

            // A zero or negative quantity blanks the count: 3 shows "3", while 0 shows nothing.
            for (int i = 0; i < resourceCountTexts.Count; i++) // Support multiple quantity texts in slot
            {
                bool isZero = quantity <= 0;
                resourceCountTexts[i].text = isZero ? "" : quantity.ToString();
            }

            // Alpha management
            coloredMask.alpha = 1f;
            // A normal Set shows the coloured mask and hides the grey mask and the X.
            grayedOutMask.alpha = 0f;
            xCanvasGroup.alpha = 0f;
        }
        else
        {
            Clear();
        }
    }


    public virtual void Clear()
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
        // Clear also hides availableBackground, which Set does not touch.
        availableBackground.alpha = 0;
    }
}
