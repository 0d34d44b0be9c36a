/*
 * Holds the name label, background image and ScrollRect of a production terminal group, and
 * DefaultExecutionOrder(1) orders its Unity callbacks after scripts at order 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder(1)]
public class TechTreePTGroup : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI productionTerminalGroupName;

	[SerializeField]
	public Image background;

	public ScrollRect _scrollRect;
}
