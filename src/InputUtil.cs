/*
 * Reports whether inventory-screen buttons went down this frame: the right mouse button through
 * Unity input, actions through Rewired player 0.
 */
using Rewired;
using UnityEngine;

/// <summary>
/// Input reads the inventory screens share.
/// </summary>
public static class InputUtil
{
    public static bool rightClickDown => Input.GetMouseButtonDown(1);

    public static bool MoveBetweenStorageNavButtonDown => GetAction(RewiredConsts.Action.MoveBetweenStorageNav);

    /// <summary>
    /// A held button is true only on the frame it was pressed.
    /// </summary>
    public static bool GetAction(int action)
    {
        return ReInput.players.GetPlayer(0).GetButtonDown(action);
    }
}
