using Rewired;
using UnityEngine;

public static class RewiredMapping
{
    // How far a stick must be pushed to count as a direction.
    public const float STICK_DEADZONE = 0.5f;

    /// <summary>
    /// The direction a stick is pushed, along its stronger axis: positive x is East, positive y
    /// North.
    /// </summary>
    public static Direction_4Way GetDirection(int xAction, int yAction)
    {
        var player = ReInput.players.GetPlayer(0);
        float x = player.GetAxis(xAction);
        float y = player.GetAxis(yAction);
        if (Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)) < STICK_DEADZONE)
            return Direction_4Way.None;
        if (Mathf.Abs(x) >= Mathf.Abs(y))
            return x > 0 ? Direction_4Way.East : Direction_4Way.West;
        return y > 0 ? Direction_4Way.North : Direction_4Way.South;
    }
}
