using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The utility buttons beside the carousel.
/// </summary>
public class UtilitiesUI : MonoBehaviour
{
	public Button addPieceButton;
}
