/*
 * A MonoBehaviour with no members, so it defines no Unity messages.
 */
using UnityEngine;

public class PlayerIK : MonoBehaviour
{
}
