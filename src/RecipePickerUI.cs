/*
 * An empty scene component with nothing beyond what MonoBehaviour gives it.
 */
using UnityEngine;

public class RecipePickerUI : MonoBehaviour
{
}
