using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's build state as the build cursor label reads it: dragging, eyedropping,
/// why the preview can't be placed, and the selected build slot's variant.
/// </summary>
public class RecipeCrafter : MonoBehaviour
{
    public static RecipeCrafter localInstance;

    public class Slot
    {
        public Filter recipeFilter;
    }

    public class Filter
    {
        public ResourceInfo variant;
    }

    public bool IsEyeDropping;
    public bool IsDragging;
    public bool draggingString;
    public bool showingCraftMoreMsg;
    public bool isInvalidDisplayed;
    public GhostInvalidType invalidType;

    public int selectedTargetSlot;
    public Slot[] slots = new Slot[1];

    public List<SchematicsRecipeData> copiedRecipes = new List<SchematicsRecipeData>();

    public void Awake()
    {
        localInstance = this;
    }
}
