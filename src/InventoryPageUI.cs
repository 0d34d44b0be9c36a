/*
 * Drives the player's inventory page. Each UpdateInventoryPage call either processes input while
 * the page has focus, or deselects and hides the carousel when it does not, and it caches and
 * restores the scroll position on focus changes. Open and Close flip focus and call Set, which
 * builds the player's inventory from the starting settings while fewer than 12 resources are
 * present. In mouse mode, input tracks whether the pointer is over the background. In controller
 * mode, ProcessJoystick moves the selection around the grid with the left stick and into a side
 * list of slots with the right stick. The inspector and prompt methods read the focused resource
 * through GetCurrentMouseOverRes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using System.Linq;


// Mostly used for top-level rendering and total slot handling
public class InventoryPageUI : MonoBehaviour
{
    [SerializeField] public InventoryUI inventoryUI;
    public InventoryGridUI inventoryGridUI;

    [Space(10)]
    [SerializeField] public InventoryAndCraftingUI combinedMenuUI;
    
    [SerializeField] public JoystickNavContainer inventoryNav;

    [SerializeField] public MouseInteraction craftingSectionMouseover;
    [SerializeField] public MouseInteraction background;


    [Header("UI Refs")]
    [SerializeField] public GameObject contentObj;
    [SerializeField] public Camera renderCamera;
    [SerializeField] public RawImage renderImage;

    [SerializeField] public TextMeshProUGUI selectedInfoName;
    [SerializeField] public TextMeshProUGUI selectedInfoDescription;
    [SerializeField] public TextMeshProUGUI selectedInfoQuantity;
    [SerializeField] public Image selectedInfoIcon;

    [SerializeField] public CanvasGroup isBuildingMask;
    [SerializeField] public CanvasGroup isEquipmentMask;

    [Space(10)]
    [SerializeField] public CanvasGroup inspectorMask;
    [SerializeField] public CanvasGroup inspectorContentMask;
    [SerializeField] public CanvasGroup inspectorNoResourceMask;

    [SerializeField] public CanvasGroup mainMask;

    [Header("Button Prompts")]
    [SerializeField] public ButtonPromptUI buildPrompt;
    [SerializeField] public ButtonPromptUI navigatePrompt;
    [SerializeField] public ButtonPromptUI exitMenuPrompt;
    [SerializeField] public ButtonPromptUI sortButtonPrompt;

    [Header("Mouse Button Prompts")]
    [SerializeField] public ButtonPromptUI pickUpDropMKBBP;
    [SerializeField] public ButtonPromptUI pickUpSplitStackBP;
    [SerializeField] public ButtonPromptUI drop1BP;

    [SerializeField] public ButtonPromptUI assignToPrimarySlotBP;
    [SerializeField] public ButtonPromptUI assignToSecondarySlotBP;

    /// <summary>
    /// Converts the current index to a grid point; SetCoords below goes the other way and selects
    /// through the nav container.
    /// </summary>
    public Vector2Int selectedCoords { get { return inventoryGridUI.GetAdjustedPointForIndex(selectedIndex); } }

    public void SetCoords(Vector2Int coords)
    {
        inventoryNav.SelectItem(inventoryGridUI.GetIndexForPoint(coords));
    }

    public int selectedIndex
    {
        // Stays -1 until Start has cached the grid component.
        get { return (inventoryGridUI != null) ? inventoryGridUI.curSelectedSlotIndex : -1; }
    }

    public ResourceStack selectedStack
    {
        get { return (inventoryGridUI != null) ? inventoryGridUI.GetSelectedResource() : ResourceStack.NULL; }
    }

    public ResourceInfo selectedInfo 
    {
        get { return selectedStack.type; }
    }

    public void Start()
    {
        inventoryGridUI = inventoryUI.resourceGridUI.GetComponent<InventoryGridUI>();

        Set();
        
        // Start resets the right-stick tracking, so the first direction after it counts as a new
        // one.
        rightJoystickStartTime = -Mathf.Infinity;
        lastRightStickDirection = Direction_4Way.None;
    }

    public void CrossInventoryNavCallback()
    {
        DeselectAll();
    }

    public Vector2Int GetClosestSlotCoordFromYPosition(float yPosition)
    {
        Vector2 pos;
        float distanceToClosest = Mathf.Infinity;
        int closestIndex = -1;

        // A linear scan: the first playerInventoryRowDims.x indices take positions from
        // playerInventorySlotTops, and later indices read playerInventorySlotBottoms shifted down
        // by that count. Only the y distance is compared, and because the comparison is strict the
        // lowest index wins a tie. The winner goes in x of the result with y set to 0; with no
        // slots the result is (-1, 0).
        for (int i = 0; i < inventoryGridUI.slotCount; i++)
        {
            bool isTop = i < GlobalSettings.playerInventoryRowDims.x;
            if (isTop)
                pos = GlobalSettings.playerInventorySlotTops[i];
            else
                pos = GlobalSettings.playerInventorySlotBottoms[i - GlobalSettings.playerInventoryRowDims.x];

            float diff = Mathf.Abs(yPosition - pos.y);

            if (diff < distanceToClosest)
            {
                distanceToClosest = diff;
                closestIndex = i;
            }
        }

        return new Vector2Int(closestIndex, 0);
    }
    
    public void InitRenderTexture()
    {
        if (renderCamera.targetTexture == null)
        {
            // The texture is created at 1920 by 1080 only when the camera has no target; later
            // calls reuse it and only resize the image.
            RenderTexture tex = new RenderTexture(1920, 1080, 24, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default);
            tex.anisoLevel = (int)QualitySettings.anisotropicFiltering;
            tex.filterMode = FilterMode.Trilinear;
            renderCamera.targetTexture = tex;
            renderImage.texture = tex;
        }
        
        float aspectRatio = (float)Screen.height / (float)Screen.width;

        // Also need to account for aspect ratio.
        // If your screen is higher resolution than the target texture, then we don't need to adjust anything.
        float heightMatchRatio =  aspectRatio * renderCamera.targetTexture.width / renderCamera.targetTexture.height;
        // aspectRatio is screen height over width, scaled by the texture's width over height and
        // clamped to 1 through 3. A 1920x1080 screen gives 1, so the image is 1920*8 by 1080*8. A
        // 1080x1920 screen gives about 3.16, which is clamped to 3 and widens x to 1920*3*8.
        heightMatchRatio = Mathf.Clamp(heightMatchRatio, 1f, 3f);

        Vector2 vec = new Vector2(renderCamera.targetTexture.width * heightMatchRatio, renderCamera.targetTexture.height) * 8; // Why vec * 8?
        renderImage.rectTransform.sizeDelta = new Vector2(vec.x, vec.y);
    }

    /// <summary>
    /// Set by Open and Close and not serialised; UpdateInventoryPage compares it with isOpen to
    /// detect focus changes.
    /// </summary>
    [System.NonSerialized]
    public bool hasFocus;
    /// <summary>
    /// isOpen records the focus state seen on the previous update, and isFirstFrameOpen marks the
    /// first focused update after a gain.
    /// </summary>
    public bool isOpen;
    public bool isFirstFrameOpen;
    /// <summary>
    /// Saved when focus is lost and restored when it returns.
    /// </summary>
    public float _cachedScrollPosition = 0;


    // Updates just the player's inventory
    public void UpdateInventoryPage()
    {

        // Highlight selector only ON FOR TOOLBAR/SHORTCUT BAR
        inventoryGridUI.enableHighlightSelector = false;

        CarouselUI carouselUI = GetComponent<CarouselUI>();

        if (hasFocus)
        {
            // On gaining focus, the cached scroll position is restored and the first-frame flag is
            // set.
            if (!isOpen)
            {
                isOpen = true;
                isFirstFrameOpen = true;
                inventoryUI.resourceGridUI.ScrollTo(_cachedScrollPosition);
            }

            inventoryUI.ApplyState(InventoryUI.State.selected);
            inventoryUI.SetMaxSelectable(showSelectableCount: true);

            // Use by Parent UI to determine which slot to select initially for precise positioning
            inventoryUI.resourceGridUI.selectorParent = craftingSectionMouseover.rect.GetComponent<RectTransform>();

            ProcessInput();
        }
        else
        {
            // On losing focus, the scroll position is saved before the page deselects and hides.
            if (isOpen)
            {
                isOpen = false;
                _cachedScrollPosition = inventoryUI.resourceGridUI.GetScrollPosition();
            }

            DeselectAll();
            carouselUI.Hide();
        }

        // Only rebuild on first open
        if (isFirstFrameOpen)
        {
            // The rebuild runs after this frame's scroll, state and input have been applied.
            isFirstFrameOpen = false;
            LayoutRebuilder.ForceRebuildLayoutImmediate(inventoryUI.resourceGridUI.GetComponentInParent<RectTransform>());
        }
    }

    public void DeselectAll()
    {
        // Builds an index past the slots, twice the type count plus twice the row width: 10 types
        // with a width of 6 give 32.
        int total = ResourceInfoUtility.ResourceTypes.Count * 2;

        inventoryNav.SelectItem(total + GlobalSettings.playerInventoryRowDims.x * 2); //set to out of range so nothing is highlighted/selected

        // Re-applies the current index with highlight off.
        inventoryUI.SetSelectedIndex(inventoryUI.curSelectedSlotIndex, highlight: false);
    }

    public bool HasMouseOver()
    {
        return GetCurrentMouseOverRes() != null;
    }

    public ResourceInfo GetCurrentMouseOverRes()
    {
        // Returns null without focus. In controller mode it returns the last selection's type. In
        // mouse mode it returns null while the pointer is over the crafting section, and otherwise
        // the grid's selected type. HasMouseOver is true exactly when this result is non-null.
        return !hasFocus ? null
            : GameState.isJoystickMode ? selectedInfo // When a controller is used, we keep the highlight on the last selection
            : craftingSectionMouseover.isMouseOver ? null
            : inventoryUI.resourceGridUI.GetSelectedResource().type;
    }

    // Updates the inspector in the player's inventory page after choosing a resource slot 
    public void UpdateInspector()
    {
        // The category masks and the icon come from GetCurrentMouseOverRes, while the name,
        // description and quantity come from selectedStack.
        if (HasMouseOver())
        {
            inspectorMask.alpha = 1;
            inspectorContentMask.alpha = 1;
            inspectorNoResourceMask.alpha = 0;
            
            var curRes = GetCurrentMouseOverRes();

            if (curRes != null)
            {
                isBuildingMask.alpha = (curRes is BuilderInfo) ? 1 : 0;
                isEquipmentMask.alpha = (curRes is EquipmentInfo) ? 1 : 0;
            }
            else
            {
                isBuildingMask.alpha = 0;
                isEquipmentMask.alpha = 0;
            }

            // Name and Description
            selectedInfoName.text = GameState.GetResourceNameDisplay(selectedStack);
            selectedInfoDescription.text = GameState.GetResourceInfo(selectedStack);
            selectedInfoQuantity.text = GameState.GetResourceAmountInfo(selectedStack);

            // Icon
            selectedInfoIcon.sprite = curRes.GetSprite();
        }
        else
        {
            // With no focused resource, the inspector is half faded and shows only its no-resource
            // panel.
            inspectorMask.alpha = 0.5f;
            inspectorContentMask.alpha = 0;
            inspectorNoResourceMask.alpha = 1;
        }
    }

    public void UpdateButtonSuggestions()
    {
        if (HasMouseOver())
        {
            ResourceInfo info = GetCurrentMouseOverRes();

            // With a focused resource, the navigate prompt replaces the exit prompt, and the build
            // prompt appears only for buildings.
            buildPrompt.gameObject.SetActive(info is BuilderInfo);

            exitMenuPrompt.gameObject.SetActive(false);
            navigatePrompt.gameObject.SetActive(true);

            sortButtonPrompt.gameObject.SetActive(true);

            pickUpDropMKBBP.gameObject.SetActive(true);
            pickUpSplitStackBP.gameObject.SetActive(true);
            drop1BP.gameObject.SetActive(true);

            // The primary assign prompt needs held equipment; the secondary needs a focused
            // building or held equipment.
            assignToPrimarySlotBP.gameObject.SetActive(GameState.IsHoldingResource() && GameState.GetHeldResource() is EquipmentInfo && info != null);
            assignToSecondarySlotBP.gameObject.SetActive((info is BuilderInfo || (GameState.IsHoldingResource() && GameState.GetHeldResource() is EquipmentInfo)) && info != null);
        }
        else
        {
            buildPrompt.gameObject.SetActive(false);

            navigatePrompt.gameObject.SetActive(false);
            exitMenuPrompt.gameObject.SetActive(true);

            sortButtonPrompt.gameObject.SetActive(true);

            pickUpDropMKBBP.gameObject.SetActive(true);
            pickUpSplitStackBP.gameObject.SetActive(true);
            drop1BP.gameObject.SetActive(true);

            assignToPrimarySlotBP.gameObject.SetActive(false);
            assignToSecondarySlotBP.gameObject.SetActive(false);
        }
    }

    [System.NonSerialized]
    public BuilderInfo tempSelectedBuilding;


    /// <summary>
    /// Remembers the focused building, or clears it for any other resource or none;
    /// ProcessButtonPresses reads it when deciding the assign prompts.
    /// </summary>
    public void SetTempBuilding()
    {
        var curRes = GetCurrentMouseOverRes();

        if (curRes is BuilderInfo)
            tempSelectedBuilding = (BuilderInfo)curRes;
        else
            tempSelectedBuilding = null;
    }


    public void ClearTempSelectedBuilding()
    {
        tempSelectedBuilding = null;
    }

    /// <summary>
    /// Records when the latest new right-stick direction began, in unscaled time so it keeps
    /// advancing while timeScale is 0. lastRightStickDirection holds the previous frame's
    /// direction, so holding a direction does not restart the timer.
    /// </summary>
    public float rightJoystickStartTime = -Mathf.Infinity;
    public Direction_4Way lastRightStickDirection = Direction_4Way.None;

    public void ProcessInput()
    {
        {
            var hitbox = craftingSectionMouseover;
            bool dontPlayOnHover = false;

            RectTransform iRect = hitbox.GetComponent<RectTransform>();
            RectTransform mRect = background.GetComponent<RectTransform>();

            // The joystick step runs in both control schemes, and isJoystickMode is set from the
            // scheme afterwards.
            ProcessJoystick();

            if (GlobalSettings.controlScheme == ControlScheme.MouseAndKeyboard)
            {
                GameState.isJoystickMode = false;

                // In mouse mode, background hover is recomputed only when the pointer is not over
                // other UI; otherwise the previous value is kept.
                if (!UIUtil.mouseIsOverUI)
                    background.isMouseOver = UIUtil.GetPosIsInRect(iRect.rect, mRect.rect, transform, GetComponentInParent<Canvas>(), Input.mousePosition);
            }
            else
            {
                GameState.isJoystickMode = true;
                // Controller mode points hotkeys at this page's nav container and clears
                // background hover unless the right stick is active.
                HotkeyManager.ActiveControllerNav = inventoryNav;

                // don't unhighlight what is already highlighted by joystick
                if (!IUIPage.isRightJoystickActive && background.isMouseOver == true && !dontPlayOnHover)
                    background.isMouseOver = false;
            }
        }
    }

    public void ProcessJoystick()
    {
        {
            var player = ReInput.players.GetPlayer(0);

            var leftStickXAction = RewiredConsts.Action.LeftStickX;
            var leftStickYAction = RewiredConsts.Action.LeftStickY;
            var rightStickXAction = RewiredConsts.Action.RightStickX;
            var rightStickYAction = RewiredConsts.Action.RightStickY;
            var DirectionLeft = RewiredMapping.GetDirection(leftStickXAction, leftStickYAction);
            var DirectionRight = RewiredMapping.GetDirection(rightStickXAction, rightStickYAction);
            var CritThreshold = 0.6f;
            // The row width is the player's when the grid's inventory index is 0, and the
            // furnace's otherwise.
            var buildingCount = (inventoryGridUI.inventoryIndex == 0) ? GlobalSettings.playerInventoryRowDims.x : GlobalSettings.furnaceInventoryRowDims.x;
            
            bool isHoldingResource = GameState.GetHeldResource() != ResourceStack.NULL;

            {
                int buildingCountTotal = buildingCount * 2;
                // Row 1 means the last buildingCount slots: with 12 slots and a width of 6, that
                // is indices 6 to 11. It is measured before the forced selection below, so the
                // index at the start of the frame picks the branch.
                bool inRow1 = inventoryNav.currentSelectedItemIndex >= inventoryGridUI.slotCount - buildingCount;
                
                
                // forcing selection of useable inventory item if you pick up anything so you're not locked in a not-selectable item
                if (isHoldingResource 
                    && player.GetAxis(rightStickXAction) == 0.0f
                    && player.GetAxis(rightStickYAction) == 0.0f
                    && !(player.GetButtonDown(RewiredConsts.Action.Throw) || player.GetButtonDown(RewiredConsts.Action.Throw1))
                )
                {
                    // This fallback repeats in both branches below. If the selected slot holds a
                    // tool, the selection jumps to width + slotCount - 1. Otherwise it goes to
                    // slot 0 when there are at least two rows' worth of resource types, to the
                    // start of the last row when there are more than one row's worth, and to
                    // 2*width otherwise. With width 6 and 12 slots: a tool gives 17, 12 types give
                    // 0, 8 types give 6, and 4 types give 12.
                    if (inventoryGridUI.GetSelectedResource().type is ToolInfo)
                    {
                        inventoryNav.SelectItem(GlobalSettings.playerInventoryRowDims.x + inventoryGridUI.slotCount - 1);
                    }
                    else if (ResourceInfoUtility.ResourceTypes.Count >= buildingCountTotal) // if there is utilizable space we choose the first one
                    {
                        inventoryNav.SelectItem(0);
                    }
                    else if (ResourceInfoUtility.ResourceTypes.Count > buildingCount) // else use row 1
                    {
                        inventoryNav.SelectItem(inventoryGridUI.slotCount - buildingCount);
                    }
                    else
                    {
                        inventoryNav.SelectItem(buildingCountTotal); // else go to out of range so nothing is selected
                    }
                }

                if (inRow1)
                {
                    var totalSlots = inventoryGridUI.slotCount;
                    var row1Start = inventoryGridUI.slotCount - buildingCount;
                    var twoRowCount = buildingCount * 2;
                    // East jumps to the last slot, North moves up one row, and West goes to the
                    // row's start, or to one before it when the start is not above 2*width. With
                    // 12 slots and width 6, row1Start is 6, so West selects 5.
                    if (DirectionLeft == Direction_4Way.East)
                        inventoryNav.SelectItem(totalSlots - 1); // Keeps control with first inventory NavContainer (this one) until we reach the end
                    else if (DirectionLeft == Direction_4Way.West)
                        inventoryNav.SelectItem(row1Start > twoRowCount ? row1Start : row1Start - 1);
                    else if (DirectionLeft == Direction_4Way.North)
                        inventoryNav.SelectItem(inventoryNav.currentSelectedItemIndex - buildingCount);
                    else
                    if (isHoldingResource)
                    {
                        // Any other direction, South included, leaves the index alone unless a
                        // resource is held, in which case the fallback above applies.
                        if (inventoryGridUI.GetSelectedResource().type is ToolInfo)
                        {
                            inventoryNav.SelectItem(GlobalSettings.playerInventoryRowDims.x + inventoryGridUI.slotCount - 1);
                        }
                        else if (ResourceInfoUtility.ResourceTypes.Count >= buildingCountTotal)
                        {
                            inventoryNav.SelectItem(0);
                        }
                        else if (ResourceInfoUtility.ResourceTypes.Count > buildingCount)
                        {
                            inventoryNav.SelectItem(inventoryGridUI.slotCount - buildingCount);
                        }
                        else
                        {
                            inventoryNav.SelectItem(buildingCountTotal);
                        }
                    }
                }
                else
                {
                    var totalSlots = inventoryGridUI.slotCount;
                    var rowLength = buildingCount;

                    // Before Slot 0, yield control to shortcut UI
                    if (DirectionLeft == Direction_4Way.West && inventoryNav.currentSelectedItemIndex == 0)
                    {
                        // The page deselects and hands control to the left carousel, and the early
                        // return skips the right-stick handling for this frame.
                        inventoryNav.DeselectIfSelected();
                        GetComponentInParent<CarouselUI>().ToggleLeftOnly();
                        return;
                    }

                    // ((i ± step) % n + n) % n keeps results in 0 to n-1 even when i - step is
                    // negative: with 12 slots and width 6, North from 2 gives (-4 + 12) % 12 = 8.
                    if (DirectionLeft == Direction_4Way.East)
                        inventoryNav.SelectItem(((inventoryNav.currentSelectedItemIndex + 1) % totalSlots + totalSlots) % totalSlots);
                    else if (DirectionLeft == Direction_4Way.West)
                        inventoryNav.SelectItem(((inventoryNav.currentSelectedItemIndex - 1) % totalSlots + totalSlots) % totalSlots);
                    else if (DirectionLeft == Direction_4Way.South)
                    {
                        // South wraps the same way: from 9, with width 6 and 12 slots, 15 becomes
                        // 3, and from 2 the result is 8.
                        if (inventoryNav.currentSelectedItemIndex + rowLength >= totalSlots)
                            inventoryNav.SelectItem(((inventoryNav.currentSelectedItemIndex + rowLength) % totalSlots + totalSlots) % totalSlots);
                        else
                            inventoryNav.SelectItem((inventoryNav.currentSelectedItemIndex + rowLength) % totalSlots);
                    }
                    else if (DirectionLeft == Direction_4Way.North)
                        inventoryNav.SelectItem(((inventoryNav.currentSelectedItemIndex - rowLength) % totalSlots + totalSlots) % totalSlots);
                    else if (isHoldingResource)
                    {
                        if (inventoryGridUI.GetSelectedResource().type is ToolInfo)
                        {
                            inventoryNav.SelectItem(GlobalSettings.playerInventoryRowDims.x + inventoryGridUI.slotCount - 1);
                        }
                        else if (ResourceInfoUtility.ResourceTypes.Count >= buildingCountTotal)
                        {
                            inventoryNav.SelectItem(0);
                        }
                        else if (ResourceInfoUtility.ResourceTypes.Count > buildingCount)
                        {
                            inventoryNav.SelectItem(inventoryGridUI.slotCount - buildingCount);
                        }
                        else
                        {
                            inventoryNav.SelectItem(buildingCountTotal);
                        }
                    }
                }
            }

            // The right stick maps the selection into side slots numbered from
            // playerInventoryRowDims.x upward; targetIndex defaults to 0.
            var direction = DirectionRight;

            var targetIndex = 0;
            // West from the first row targets the first side slot.
            if (direction == Direction_4Way.West && inventoryNav.currentSelectedItemIndex <= GlobalSettings.playerInventoryRowDims.x - 1)
                targetIndex = GlobalSettings.playerInventoryRowDims.x;
            // This block applies only while a first-row index is selected. North counts only when
            // the stick's y is above 0.6 and South only when it is below 0.6, while East and West
            // always count.
            if (inventoryNav.currentSelectedItemIndex >= 0 && inventoryNav.currentSelectedItemIndex < GlobalSettings.playerInventoryRowDims.x)
            {
                var rightStickY = player.GetAxis(rightStickYAction);
                if (direction != Direction_4Way.None &&
                    (direction == Direction_4Way.East || direction == Direction_4Way.West || direction == Direction_4Way.North && rightStickY > CritThreshold || direction == Direction_4Way.South && rightStickY < CritThreshold))
                {
                    // Mathf.Lerp clamps t to 0 through 1, so with N side slots any y of 0 or more
                    // gives offset 0. With N of 4, y = -0.5 gives 2, and y = -1 gives 4, which is
                    // capped to 3.
                    var slotOffset = Mathf.RoundToInt(Mathf.Lerp(GlobalSettings.playerInventorySlotTops.Length, 0.0f, rightStickY + 1.0f));
                    var clampedSlotOffset = Mathf.Min(slotOffset, GlobalSettings.playerInventorySlotTops.Length - 1);
                    targetIndex = GlobalSettings.playerInventoryRowDims.x + clampedSlotOffset;

                    // Marking the crafting section hovered makes GetCurrentMouseOverRes return
                    // null while in mouse mode.
                    craftingSectionMouseover.isMouseOver = true;
                }
                else
                    targetIndex = GlobalSettings.playerInventoryRowDims.x + inventoryNav.currentSelectedItemIndex;
            }
            // Moves the selection when a right-stick direction produced an in-range target (below
            // width + N), or when either stick-toggle button is pressed; in the toggle case
            // targetIndex may still be 0.
            if (direction != Direction_4Way.None && targetIndex >= 0 && targetIndex < GlobalSettings.playerInventoryRowDims.x + GlobalSettings.playerInventorySlotTops.Length ||
                ReInput.isReady &&
                (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.LeftStickToggle) || ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.RightStickToggle)))
                inventoryNav.SelectItem(targetIndex);
            // The timer restarts only when a new non-None direction arrives with an in-range
            // target.
            if (targetIndex >= 0 && targetIndex < GlobalSettings.playerInventoryRowDims.x + GlobalSettings.playerInventorySlotTops.Length && direction != Direction_4Way.None && direction !=  lastRightStickDirection)
                rightJoystickStartTime = Time.unscaledTime;

            // Stored every frame, including None, so releasing and re-pushing the same direction
            // counts as new.
            lastRightStickDirection = direction;

        }
    }


    /// <summary>
    /// Each control scheme sets its own prompt visibility, and isJoystickMode is set again here
    /// from the scheme.
    /// </summary>
    public void ProcessButtonPresses()
    {
        if (GlobalSettings.controlScheme == ControlScheme.MouseAndKeyboard)
        {
            GameState.isJoystickMode = false;

            if (HasMouseOver())
            {
                pickUpDropMKBBP.gameObject.SetActive(true);
                pickUpSplitStackBP.gameObject.SetActive(true);
                drop1BP.gameObject.SetActive(true);


                // Mouse-mode key labels are rewritten on every call while a resource is focused.
                pickUpDropMKBBP.key = "L-Click";
                pickUpSplitStackBP.key = "R-Click";
                drop1BP.key = "Shift + R-Click";


                // Only Allow adding slots to building ui if...
                if (tempSelectedBuilding is BuilderInfo && ( selectedInfo is EquipmentInfo ||  selectedInfo is BuilderInfo))
                {
                    // The Alt assign prompt needs a remembered building and a focused equipment
                    // item or building.
                    assignToSecondarySlotBP.gameObject.SetActive(true);
                    assignToSecondarySlotBP.key = "Alt";
                }
                else
                {
                    assignToSecondarySlotBP.gameObject.SetActive(false);
                }

                
            }
            else
            {
                assignToSecondarySlotBP.gameObject.SetActive(false);
            }

        }
        else
        {
            // Controller mode hides the three mouse prompts while a resource is focused.
            GameState.isJoystickMode = true;

            if (HasMouseOver())
            {
                pickUpDropMKBBP.gameObject.SetActive(false);
                pickUpSplitStackBP.gameObject.SetActive(false);
                drop1BP.gameObject.SetActive(false);


                // Only Allow adding slots to building ui if...
                if (tempSelectedBuilding != null && (selectedInfo is EquipmentInfo || selectedInfo is BuilderInfo))
                {
                    // With a remembered building and focused equipment or building, the primary
                    // prompt needs any held resource and the secondary needs a focused building or
                    // held equipment.
                    assignToPrimarySlotBP.gameObject.SetActive(GameState.IsHoldingResource());
                    assignToSecondarySlotBP.gameObject.SetActive(selectedInfo is BuilderInfo || (GameState.IsHoldingResource() && GameState.GetHeldResource() is EquipmentInfo));
                }
                else
                {
                    // Without that, only held equipment enables the primary prompt, and the
                    // secondary stays hidden.
                    assignToPrimarySlotBP.gameObject.SetActive(GameState.IsHoldingResource() && GameState.GetHeldResource() is EquipmentInfo);
                    assignToSecondarySlotBP.gameObject.SetActive(false);
                }
            }
            else
            {
                assignToPrimarySlotBP.gameObject.SetActive(false);
                assignToSecondarySlotBP.gameObject.SetActive(false);
            }
        }
    }


    public void Open()
    {
        hasFocus = true;

        // The build prompt key is blank while the page is open and E after Close.
        buildPrompt.key = "";

        Set();
    }


    public void Close()
    {
        hasFocus = false;

        buildPrompt.key = "E";

        Set();
    }


    public void Refresh(bool hardRefresh = false) 
    {
        Set();
    }


    public void Set()
    {
        // very bad code to force this flag on first invocation
        if (inventoryUI.GetInventory().resources == null || inventoryUI.GetInventory().resources.Count < 12)
        {
            // Builds a set with the starting resources and 12 slots, points both machine refs at
            // the player inventory, initialises the UI as the player's, binds the grid to the
            // player index, and refreshes. The test is on resource count, so this reruns on any
            // Set while fewer than 12 resources exist.
            Inventory.InventorySet InventoryToPass = new Inventory.InventorySet(0, "player");
            var player = PlayerInteraction.instance;

            InventoryToPass.resources = GlobalSettings.startingPlayerInventory.ToArray();
            InventoryToPass.numSlots = 12;
            inventoryUI.machineRef = GenericMachineInstanceRef.FromPlayer(player.playerInventory);
            inventoryUI.serverMachineRef = GenericMachineInstanceRef.FromPlayer(player.playerInventory);
            inventoryUI.machineType = MachineTypeEnum.Player;
            inventoryUI.Init(InventoryToPass, isPlayer: true);

            inventoryUI.resourceGridUI.SetInventory(ref player.playerInventory, GenericMachineInstanceRef.FromPlayer(player.playerInventory), (int)InventoryGridUI.InventoryIndices.Player);
            
            inventoryUI.Refresh();
        }

        // Every Set resets the inspector to its empty look and hides both category masks;
        // UpdateInspector brings them back.
        inspectorMask.alpha = 0.5f;
        inspectorContentMask.alpha = 0;
        inspectorNoResourceMask.alpha = 1;

        isBuildingMask.alpha = 0;
        isEquipmentMask.alpha = 0;

        // in case player logs in with controller on and then switches to mouse and keyboard, we need to force this set so highlights no longer appear.
        if (GlobalSettings.controlScheme == ControlScheme.MouseAndKeyboard)
            ProcessInput();
    }

}
