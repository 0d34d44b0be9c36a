/*
 * Player movement conditions that read the local player through the gameplay main manager, all in
 * the archived category. Each first returns false while the manager or the local player is
 * missing, and otherwise reads the player's movement component. The result is a live flag, polled
 * on every evaluation rather than latched.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
[ConditionCategory("Archived")]
public class OnLookAround : SimpleIfCondition
{
    public override string name => "Player Looks Around";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Both checks come first because localPlayer is dereferenced below.
        if (!GameplayMainManager.instance || !GameplayMainManager.localPlayer)
            return false;

        return GameplayMainManager.localPlayer.movement.isMoving;
    }
}

[System.Serializable]
[ConditionCategory("Archived")]
public class OnWalk : SimpleIfCondition
{
    public override string name => "Player Walks";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!GameplayMainManager.instance || !GameplayMainManager.localPlayer)
            return false;

        return false;
    }
}

[System.Serializable]
[ConditionCategory("Archived")]
public class OnSprint : SimpleIfCondition
{
    public override string name => "Player Sprints";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!GameplayMainManager.instance || !GameplayMainManager.localPlayer)
            return false;

        // Met only while the sprinting flag is set, and false again as soon as the player stops.
        return GameplayMainManager.localPlayer.movement.isSprinting;
    }
}

[System.Serializable]
[ConditionCategory("Archived")]
public class OnJump : SimpleIfCondition
{
    public override string name => "Player Jumps";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!GameplayMainManager.instance || !GameplayMainManager.localPlayer)
            return false;

        return GameplayMainManager.localPlayer.movement.isSprinting;
    }
}
