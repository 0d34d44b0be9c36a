/*
 * Opens the tutorial tip dialogue for the local player every time it is evaluated and always
 * reports true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Trigger")]
public class TriggerTutorialTip : SimpleIfCondition
{
    [SerializeField] public MachineTypeEnum _lastBuiltMachineType;
    [SerializeField] public TutorialTip _tutorialTipPrefab;
    [SerializeField] public Vector3 _offsetPosition;
    
    public override string name => "On Trigger Tutorial Tip";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.GetClientLocalPlayer();
        // Opened at _offsetPosition through the player's builder; _lastBuiltMachineType is not
        // read here.
        player.clientBuilder.OpenDialogueWindow(_tutorialTipPrefab, this._offsetPosition);

        return true;
    }
}
