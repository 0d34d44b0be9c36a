/*
 * A MonoBehaviour with an empty body, so it adds no Unity messages.
 */
using UnityEngine;

public class OutlinePostProcess : MonoBehaviour
{
}
