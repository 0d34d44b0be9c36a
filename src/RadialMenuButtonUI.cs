using UnityEngine;
using UnityEngine.UI;

// A button of a radial menu: the option's icon, and a highlight shown while it is selected.
public class RadialMenuButtonUI : MonoBehaviour
{
	public Image icon;

	public Image highlight;
}
