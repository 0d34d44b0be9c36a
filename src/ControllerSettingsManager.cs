/*
 * A shared instance holds one serializable Settings object whose only field is the equipment
 * control mode.
 */
using System;

// The player's gamepad settings.
public class ControllerSettingsManager
{
    [Serializable]
    public class Settings
    {
        public EquipmentControlMode equipmentControlMode;
    }

    public static ControllerSettingsManager Instance { get; } = new ControllerSettingsManager();

    public Settings settings = new Settings();
}
