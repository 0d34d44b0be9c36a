/*
 * A credits section header. Its height is 30 px of shared static padding plus the title's rect
 * height, so a 40 px title gives 70. SetHeight changes only its own rect's height.
 */
using UnityEngine;
using TMPro;

public class CreditSectionHeader : MonoBehaviour
{
    [SerializeField] RectTransform myXFM;

    public static float headerYPadding = 30; //px

    public float height => headerYPadding + title.rectTransform.sizeDelta.y;

    [SerializeField] TextMeshProUGUI title;

    public void Set(string sectionName, float fontSize)
	{
        title.text = sectionName;
        title.fontSize = fontSize;
    }

    public void SetHeight(float height)
	{
        myXFM.sizeDelta = new Vector2(myXFM.sizeDelta.x, height);
	}
}
