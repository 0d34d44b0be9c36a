/*
 * Displays one required resource: Set writes the icon and title from a ResourceInfo, stores the
 * needed count, and shows the row. Clear hides the row by deactivating its GameObject, and Set
 * makes it visible again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ConstructableResourceSlotUI : MonoBehaviour
{
    [SerializeField]
    Image
        resourceIcon,
        notEnoughResourcesIcon;

    [SerializeField]
    TextMeshProUGUI
        resourceName,
        resourceAmount;

    [SerializeField]
    Color notEnoughTextColor;

    public ResourceInfo resourceInfo;
    public int numNeeded;

    public void Set(ResourceInfo info, int numNeeded)
    {
        resourceInfo = info;
        this.numNeeded = numNeeded;

        // info must be non-null, since its sprite and title are read directly.
        resourceIcon.sprite = info.sprite;
        resourceName.text = info.title;

        SetVisible(true);
    }

    public void Clear()
    {
        SetVisible(false);
    }

    public void SetVisible(bool visible)
    {
        if (visible)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
