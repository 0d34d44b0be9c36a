/*
 * A MonoBehaviour component with no members of its own.
 */
using UnityEngine;

public class DialogueEntryPopupUI : MonoBehaviour
{
}
