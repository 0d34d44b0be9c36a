/*
 * An empty ScriptableObject type that adds no fields or behaviour.
 */
using UnityEngine;

public class FaceSnapDataProfile : ScriptableObject
{
}
