/*
 * Declares a component type with no fields or methods, so attaching it adds no behaviour of its
 * own.
 */
using UnityEngine;

public class TransitBatchVisuals : MonoBehaviour
{
}
