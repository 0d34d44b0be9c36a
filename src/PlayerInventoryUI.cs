/*
 * A MonoBehaviour subclass that defines no fields, methods or Unity messages.
 */
using UnityEngine;

public class PlayerInventoryUI : MonoBehaviour
{
}
