/*
 * A Unity component that declares no fields, methods or state of its own.
 */
using UnityEngine;

public class OmniseekerUI : MonoBehaviour
{
}
