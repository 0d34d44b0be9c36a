/*
 * Toggles stilts for the local player with the equipment button, outside an elevator. Activating
 * needs the stilt item in the inventory and sets the player's stilt height; deactivating sets it
 * to 0 whether or not the item is held. Each tuning value is read from player stats the first time
 * it is used, unless a non-zero value was set on the component.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Stilts : Equipment
{
    [SerializeField] public float _stiltHeight;

    [SerializeField] public float _raiseSpeed;

    [SerializeField] public float _stiltThresholdClose;

    [SerializeField] public float _stiltThresholdFar;

    public bool _active;

    public float stiltHeight
    {
        get
        {
            // Zero means not set; a non-zero serialized value overrides the stat and is never
            // re-read.
            if (_stiltHeight == 0.0)
                _stiltHeight = _stats.Query(StatType.StiltsMaxStiltHeight);

            return _stiltHeight;
        }
    }

    public float raiseSpeed
    {
        get
        {
            if (_raiseSpeed == 0.0)
                _raiseSpeed = _stats.Query(StatType.StiltsRaiseSpeed);

            return _raiseSpeed;
        }
    }

    public float stiltThresholdClose
    {
        get
        {
            if (_stiltThresholdClose == 0.0)
                _stiltThresholdClose = _stats.Query(StatType.StiltsCloseThreshold);

            return _stiltThresholdClose;
        }
    }

    public float stiltThresholdFar
    {
        get
        {
            if (_stiltThresholdFar == 0.0)
                _stiltThresholdFar = _stats.Query(StatType.StiltsFarThreshold);

            return _stiltThresholdFar;
        }
    }

    public bool active => _active;

    public bool hasInInventory => Inventory.instance.Contains(_item);

    public override void OnUpdate()
    {
        if (!_isInElevator && HasLocal)
        {
            // Turning the stilts off doesn't check the inventory; turning them on does.
            if (_player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE))
            {
                if (_active)
                {
                    DeactivateStilts();
                }
                else if (hasInInventory)
                    ActivateStilts();
            }
        }
    }

    public void ActivateStilts()
    {
        _active = true;
        _player.stiltHeight = stiltHeight;
    }

    public void DeactivateStilts()
    {
        _active = false;
        _player.stiltHeight = 0f;
    }
}
