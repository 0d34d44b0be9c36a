/*
 * Drives the text shown next to the construction cursor. Set shows either the eyedropper's
 * copied-recipe preview or the recipe title and its variant, reading the crafter's selected slot,
 * and caches the info so Refresh can redraw it. On every frame Update checks
 * RecipeCrafter.localInstance: a "craft more" message shakes the recipe label sideways, and
 * otherwise an invalid placement replaces the variant text with a warning in cannotBuildColor. The
 * warning stays until Set runs again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ConstructableCursorUI : MonoBehaviour
{
    // STATIC
    public const string RECIPE_LABEL_SCHEMATIC = "Schematic:";
    public const string RECIPE_LABEL_FILTER = "Filter:";

    [SerializeField]
    TextMeshProUGUI recipeName;

    [SerializeField]
    TextMeshProUGUI variantName;

    [SerializeField]
    CanvasGroup recipeNameCG;

    // ERROR MESSAGE WHEN PLACING PLANNED MACHINE
    [SerializeField]
    Color cannotBuildColor;

    [SerializeField]
    CanvasGroup errorMessageGroup;

    [SerializeField]
    TextMeshProUGUI errorMessage;

    [Header("Eyedropper")]
    [Tooltip("Will get activated when pasting either a machine with a recipe, or just a recipe")]
    [SerializeField] GameObject eyedropRecipeContainer;

    [Tooltip("Will get activated when pasting anything")]
    [SerializeField] GameObject eyedropActiveLabel;

    [Tooltip("Will get set to the recipe name when eyedropping - either pasting a machine with a recipe, or just a recipe")]
    [SerializeField] TextMeshProUGUI eyeDropRecipeName;

    [Tooltip("Will get set to either Schematic or Filter depending on what's being copied")]
    [SerializeField] TextMeshProUGUI eyeDropRecipeLabel;

    [Tooltip("Will get set to the icon of the eyedropped recipe")]
    [SerializeField] Image eyeDropRecipeOutput;

    [Tooltip("Will get set to the icons of the eyedropped recipe inputs, if applicable.\nWill get hidden if no input is available.")]
    [SerializeField] Image[] eyeDropRecipeInputs;

    [Tooltip("Game objects to hide while the eye dropping recipe paste is active")]
    [SerializeField] GameObject[] eyeDropRecipeHideGameObjects;

    [Header("Warning Messages")]
	#region Title String

	[SerializeField]
    string invalidPlacementMessage;

    #endregion
    #region Resource String
    [SerializeField]
    string insufficientResourcesMessage;
    #endregion
    #region Player Obstructing String

    [SerializeField]
    string playerObstructingMessage;
    #endregion
    #region Other Player Obstructing String

    [SerializeField]
    string otherPlayerObstructingMessage;
    #endregion

    [Header("Recipe Name Shake Anim")]
    #region Shake Anim Variables
    // ANIMATION
    [SerializeField]
    float recipeNameShakeDuration;


    [SerializeField]
    AnimationCurve recipeNameShakeCurve;
    #endregion

    public Color defaultColor;
    /// <summary>
    /// Only x and y are filled, from the recipe label's local position at Start; x is the rest
    /// position the shake swings around and returns to.
    /// </summary>
    Vector4 originalRecipeNameMargin;

    float recipeNameShakeStartTime;
    bool animatingRecipeName;

    // CACHE
    ResourceInfo setInfo;

    public void Start()
    {
        // The inspector colour of the variant text becomes the default that Set restores after a
        // warning.
        defaultColor = variantName.color;
        originalRecipeNameMargin = new Vector4((recipeNameCG.transform as RectTransform).localPosition.x, (recipeNameCG.transform as RectTransform).localPosition.y, 0f, 0f);
    }

    public void Update()
    {
        // Despite the name, this runs every frame and handles both the shake and the
        // invalid-placement warning.
        StartRecipeNameShakeAnim();
    }

    /// <summary>
    /// While eyedropping, only the eyedropper preview is drawn. Otherwise the recipe title is
    /// written when info is present, and the variant text is taken from the selected target slot's
    /// recipe filter. The variant text is blank for research cores or an empty slot.
    /// </summary>
    public void Set(ResourceInfo info, bool isRefresh = false)
    {
        if (RecipeCrafter.localInstance.IsEyeDropping)
        {
            SetEyeDropperUI();
        }
        else
        {
            If.IsNotNull(info, delegate
            {
                recipeName.text = info.title;
            });

            // Resetting the colour here is what clears a warning colour left by
            // StartRecipeNameShakeAnim.
            variantName.color = defaultColor;
            if (!(info is ResearchCoreDefinition))
            {
                if (RecipeCrafter.localInstance.slots[RecipeCrafter.localInstance.selectedTargetSlot] != null)
                    variantName.text = RecipeCrafter.localInstance.slots[RecipeCrafter.localInstance.selectedTargetSlot].recipeFilter.variant.title;
                else
                    variantName.text = "";
            }
            else
                variantName.text = "";
        }

        if (recipeNameCG != null)
		{
            // With includeInactive set to true, this also finds inactive children, and it includes
            // recipeNameCG itself, so the whole label group follows draggingString.
            CanvasGroup[] cgs = recipeNameCG.GetComponentsInChildren<CanvasGroup>(true);
            foreach (var cg in cgs)
			{
                cg.SetCGActive(RecipeCrafter.localInstance.draggingString);
            }
		}

        // Cached on both paths, so Refresh replays the last info, and a null info stays null.
        setInfo = info;
    }

    #region Error Processing

    /// <summary>
    /// Maps the crafter's invalidType to one of the inspector strings. For None it returns "nope"
    /// while dragging and a fixed error text otherwise, and any other value logs an error and
    /// returns a fallback string.
    /// </summary>
    public string GetInvalidPlacementMessage()
    {
		switch (RecipeCrafter.localInstance.invalidType)
		{
            default:
                Debug.LogError("RFDebug: ConstructableCursorUI does not know this cast type: " + RecipeCrafter.localInstance.invalidType);
                return "error: unknown cast error type";

            case GhostInvalidType.Inventory:
                return insufficientResourcesMessage;
            case GhostInvalidType.Player:
                return playerObstructingMessage;
            case GhostInvalidType.Ghost:
                return otherPlayerObstructingMessage;
            case GhostInvalidType.Wall:
                return invalidPlacementMessage;
            case GhostInvalidType.None:
                if (RecipeCrafter.localInstance.IsDragging)
                {
                    return "nope";
                }
                return "Error - code issues: current invalidType is none.";
		}
    }

    public void HideCraftMoreWarning()
	{
        
	}
    #endregion

    #region Refresh

    /// <summary>
    /// Set does not read isRefresh and this method does not use isActiveRefresh, so a refresh
    /// redraws exactly as the original Set call did.
    /// </summary>
    public void Refresh(bool isActiveRefresh = false)
    {
        Set(setInfo, isRefresh: true);
    }

    #endregion

    #region Recipe Name Shake

    float craftMoreMsgTimer;
    const float CRAFT_MORE_MSG_DISPLAY_TIME = 5f;
    public int lastSetCraftMoreMessage;
    bool craftWasVisible;

    /// <summary>
    /// Does nothing when there is no local crafter. The craft-more message takes precedence: the
    /// warning text is written only when an invalid placement is displayed and no craft-more
    /// message is showing.
    /// </summary>
    public void StartRecipeNameShakeAnim()
	{
        if (RecipeCrafter.localInstance != null)
        {
            if (RecipeCrafter.localInstance.showingCraftMoreMsg)
            {
                AnimateRecipeNameShake();
            }

            bool currentlyShowWarning = RecipeCrafter.localInstance.isInvalidDisplayed && !RecipeCrafter.localInstance.showingCraftMoreMsg;
            if (currentlyShowWarning)
            {
                string message = GetInvalidPlacementMessage();
                variantName.text = message;
                // The warning color stays until Set writes the variant again.
                variantName.color = cannotBuildColor;
            }
        }
	}

    /// <summary>
    /// The start time is taken only when no run is in progress, so repeated calls continue one run;
    /// the duration is forced to 0.75 s on every call, replacing any inspector value.
    /// </summary>
    public void AnimateRecipeNameShake()
	{
        if (!animatingRecipeName)
        {
            recipeNameShakeStartTime = Time.time;
            animatingRecipeName = true;
        }

        recipeNameShakeDuration = 0.75f;
        // Example: a run started at time 10, read at 10.375, gives t 0.5; with a curve value of
        // 0.5 the phase is 25 and the offset is about sin(25) × 5 ≈ -0.66.
        float t = (Time.time - recipeNameShakeStartTime) / recipeNameShakeDuration;

        // Swings x around its starting x by up to 5 units. The curve value times 50 sets the phase,
        // so a curve going from 0 to 1 gives about eight oscillations.
        recipeNameCG.transform.localPosition = new Vector3(originalRecipeNameMargin.x + Mathf.Sin(recipeNameShakeCurve.Evaluate(t) * 50) * 5, recipeNameCG.transform.localPosition.y, recipeNameCG.transform.localPosition.z);

        // After the run ends the label is back at its starting x, and the next call starts a new
        // shake if the message is still showing.
        if (t >= 1f)
        {
            recipeNameCG.transform.localPosition = new Vector3(originalRecipeNameMargin.x, recipeNameCG.transform.localPosition.y, recipeNameCG.transform.localPosition.z);
            animatingRecipeName = false;
        }
    }

    #endregion

    #region Eye Dropping UI

    /// <summary>
    /// Works from the first copied recipe, so copiedRecipes must hold at least one, and both object
    /// arrays need at least two entries. There are three cases: outside eyedropping the input icons
    /// are hidden and both hide-objects are shown. A recipe with inputs gets the Schematic label
    /// and up to two input icons. A recipe with no inputs gets the Filter label and output only.
    /// </summary>
    public void SetEyeDropperUI()
	{
        var recipes = RecipeCrafter.localInstance.copiedRecipes;

        var recipe = recipes[0];
        
        var info = recipe.GetOutputInfo();
        var inputs = recipe.GetProcessedInputs();
        eyeDropRecipeName.text = info.title;
        eyeDropRecipeOutput.sprite = info.sprite;

		// Set reaches this method only while IsEyeDropping is true, so this branch applies only to
		// calls made outside eyedropping.
		if (!RecipeCrafter.localInstance.IsEyeDropping)
		{
            // Hide icons
            Debug.Log("Hiding copied icons");

            eyeDropRecipeInputs[0].gameObject.SetActive(false);
            eyeDropRecipeInputs[1].gameObject.SetActive(false);

            eyeDropRecipeLabel.text = "";

            eyeDropRecipeHideGameObjects[0].SetActive(true);
            eyeDropRecipeHideGameObjects[1].SetActive(true);
        }

		else if (inputs.Count > 0)
		{
            Debug.Log("Copied inputs");
            // Show Schematic
            eyeDropRecipeLabel.text = RECIPE_LABEL_SCHEMATIC;

            eyeDropRecipeInputs[0].gameObject.SetActive(true);
            eyeDropRecipeInputs[0].sprite = inputs[0].recipe.GetOutputInfo().sprite;

            string amt;
            // A quantity above 1 is printed, for example 3 gives "3", while a single item leaves
            // the count text blank; the same rule is used for the second input.
            if (inputs[0].quantity > 1)
                amt = inputs[0].quantity.ToString();
            else
                amt = "";
            eyeDropRecipeInputs[0].GetComponentInChildren<TextMeshProUGUI>().text = amt;

            if (inputs.Count > 1)
            {
                // Show Input 2
                eyeDropRecipeInputs[1].gameObject.SetActive(true);
                eyeDropRecipeInputs[1].sprite = inputs[1].recipe.GetOutputInfo().sprite;

                if (inputs[1].quantity > 1)
                    amt = inputs[1].quantity.ToString();
                else
                    amt = "";
                eyeDropRecipeInputs[1].GetComponentInChildren<TextMeshProUGUI>().text = amt;

                // Hide all except eyedrop
                eyeDropRecipeHideGameObjects[0].SetActive(false);
                eyeDropRecipeHideGameObjects[1].SetActive(false);
            }
			else
			{
                // Hide Input 2
                eyeDropRecipeInputs[1].gameObject.SetActive(false);

                // Hide all except eyedrop icon and schematic icons
                eyeDropRecipeHideGameObjects[0].SetActive(false);
                // With one input, the second hide-object stays visible and only the first is
                // hidden; with two inputs both are hidden.
                eyeDropRecipeHideGameObjects[1].SetActive(true);
            }

			// Re-activates the output icon in case an earlier state left it hidden.
			if (eyeDropRecipeOutput.IsActive() == false)
			{
                eyeDropRecipeOutput.gameObject.SetActive(true);
            }

            eyeDropRecipeLabel.fontStyle = FontStyles.Italic;
        }

		else
		{
            Debug.Log("Copied only recipe output");
            // Show Filter
            eyeDropRecipeLabel.text = RECIPE_LABEL_FILTER;

            eyeDropRecipeInputs[0].gameObject.SetActive(false);
            eyeDropRecipeInputs[1].gameObject.SetActive(false);

            // show only icon for eyedropper
            eyeDropRecipeHideGameObjects[0].SetActive(false);
            eyeDropRecipeHideGameObjects[1].SetActive(true);

            eyeDropRecipeLabel.fontStyle = FontStyles.Italic;
        }

	}
	#endregion
}
