using System;
using UnityEngine;
using UnityEngine.Events;

// The gamepad's multi-tap overlay around the held tool. Buttons 0 and 1 are use and cancel; the
// ones from 2 on show the current mode's size options.
public class MapMultiTapControllerInput : MonoBehaviour
{
    [Serializable]
    public class ModeEvent : UnityEvent<TerrainManipulator.Mode>
    {
    }

    public static MapMultiTapControllerInput Instance { get; private set; }

    public MultiTapControllerButton[] buttons = new MultiTapControllerButton[0];

    // True when the size buttons switch between alternative states.
    public bool hasAlternatingStates;

    public int stateCount;

    public ModeEvent onStateChange = new ModeEvent();

    public void Awake()
    {
        Instance = this;
    }

    public void SetStateCount(int count)
    {
        stateCount = count;
    }

    // Moves the overlay to follow the given transform.
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }
}
