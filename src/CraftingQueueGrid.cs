/*
 * Mirrors the local player's crafting queue as a grid of icons on every frame. It caches the
 * queue, grows a pool of icon instances as needed, and shows one icon per queued entry, up to a
 * display limit. The whole grid is hidden while nothing is crafting. It also forces the grid's
 * cell size and writes a "+N more in queue" line for entries beyond the limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftingQueueGrid : MonoBehaviour
{
    [SerializeField] GridLayoutGroup grid;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Vector2 iconSize;

    [SerializeField] CraftingQueueIcon craftingIconPrefab;

    [SerializeField] TextMeshProUGUI moreInQueueText;

    [Space(10)]
    [SerializeField] List<CraftingQueueIcon> craftingIcons = new List<CraftingQueueIcon>();

    CraftingQueue playerCraftingQueue;

    /// <summary>
    /// With FixedRowCount the limit is rows × 8, so 2 rows allow 16 icons; any other constraint
    /// allows 8.
    /// </summary>
    public int maxShownInQueue { get => grid.constraint == GridLayoutGroup.Constraint.FixedRowCount ? grid.constraintCount * 8 : 8; }

    public void Start()
    {
        
    }

    public void Update()
    {
        // UpdateQueueGrid must run first, because it caches the queue that UpdateMoreInQueueText
        // returns early without.
        UpdateQueueGrid();
        grid.cellSize = iconSize;
        UpdateMoreInQueueText();
    }

    #region Update Queue

    public void UpdateMoreInQueueText()
    {
        if (playerCraftingQueue == null)
            return;

        var queueSize = playerCraftingQueue.craftQueue.Count;
		if (queueSize > maxShownInQueue)
		{
            // Example: 20 queued entries with a limit of 16 gives "+4 more in queue".
            moreInQueueText.text = "+" + (queueSize - maxShownInQueue) + " more in queue";
		}
        else
		{
            moreInQueueText.text = "";
		}
    }

    public void UpdateQueueGrid()
	{
		if (Player.localPlayer.CraftingQueue == null)
		{
            Debug.LogError("RFDebug: Player.localPlayer.CraftingQueue is null");
            return;
		}

		// Cached on the first frame the player has a queue and reused afterwards.
		if (playerCraftingQueue == null)
		{
            playerCraftingQueue = Player.localPlayer.CraftingQueue;
		}

        if (playerCraftingQueue.IsCrafting) canvasGroup.SetCGActive(true);
        else canvasGroup.SetCGActive(false);

        // Create more icons if more are needed
        while ((craftingIcons.Count<maxShownInQueue) && (craftingIcons.Count<playerCraftingQueue.craftQueue.Count))
		{
            var newQueueIcon = Instantiate(craftingIconPrefab, transform);
            craftingIcons.Add(newQueueIcon);
		}

        // Disable unneeded craftingIcons
        int overflow = 0;
        for (int i = 0; i < craftingIcons.Count; i++)
		{
            // An icon is shown only while its index is inside both the queue's maximum size and
            // its current length.
            if (i < playerCraftingQueue.maxQueueSize && i < playerCraftingQueue.craftQueue.Count)
            {
                craftingIcons[i].SetCGActive(true);

                // Only show indicators for maxShownInQueue, incase player didnt set the grid up enough
                if (i < maxShownInQueue)
				{
                    // Only the first entry shows craft progress, currentProgress divided by
                    // secsToCraft, so 1.5 of 3 seconds gives 0.5; every other entry is drawn with
                    // 0.
                    craftingIcons[i].UpdateIcon(playerCraftingQueue.craftQueue[i].recipe.GetOutputInfo().sprite, playerCraftingQueue.craftQueue[i].amt, (i == 0 ? playerCraftingQueue.currentProgress / playerCraftingQueue.secsToCraft : 0));
                }

                else
				{
                    if (i != craftingIcons.Count - 1)
					{
                        overflow++;
                        craftingIcons[i].SetCGActive(false);
                    }
                    else
					{
                        craftingIcons[i].SetCGActive(false);
                    }
				}
                
            }
            else
            {
                craftingIcons[i].SetCGActive(false);
            }
            
		}
	}

    #endregion
}
