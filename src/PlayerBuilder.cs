/*
 * A Unity component whose only member is the nested two-value Perspective enum.
 */
using UnityEngine;

public class PlayerBuilder : MonoBehaviour
{
    public enum Perspective
    {
        FirstPerson,
        ThirdPerson
    }
}
