/*
 * Draws one queued craft: its output sprite, the amount to craft, and a progress fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftingQueueIcon : MonoBehaviour
{
    [SerializeField] Image[] progressMasks;

    [SerializeField] Image icon;
    [SerializeField] TextMeshProUGUI quantityText;

    public void UpdateIcon(Sprite sprite, int numToCraft, float fillAmt)
	{
        icon.sprite = sprite;
        quantityText.text = numToCraft.ToString();

        int fillMaskCount = 0;

        // fillMaskCount is always i + 1, so only the first mask is active and gets the fill
        // amount, and every later mask is turned off.
        for (int i = 0; i < progressMasks.Length; i++)
		{
            fillMaskCount++;
            if (fillMaskCount==1)
			{
                progressMasks[i].gameObject.SetActive(true);
                progressMasks[i].fillAmount = fillAmt;
            }

            else
                progressMasks[i].gameObject.SetActive(false);
		}
	}
}
