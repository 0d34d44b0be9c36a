/*
 * A scene component with no fields, methods or engine callbacks of its own.
 */
using UnityEngine;

public class QuestUI : MonoBehaviour
{
}
