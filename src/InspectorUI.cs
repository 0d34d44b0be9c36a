/*
 * An empty MonoBehaviour that can be attached as a Unity component.
 */
using UnityEngine;

public class InspectorUI : MonoBehaviour
{
}
