using UnityEngine;

/// <summary>
/// A scripted camera flight the cheat menu can play.
/// </summary>
public class PreScriptedCamSequence : MonoBehaviour
{
}
