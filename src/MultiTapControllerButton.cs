using System;
using UnityEngine;
using UnityEngine.Events;

// One button of the gamepad's multi-tap overlay: what it shows and what it does when tapped.
[Serializable]
public class MultiTapControllerButton
{
    [Serializable]
    public class StateData
    {
        public bool hasOverlaySprite;

        public Color overlayColor;

        public Sprite overlaySprite;
    }

    public StateData stateData;

    public UnityEvent onAction = new UnityEvent();
}
