using System;

// The player's gamepad settings.
public class ControllerSettingsManager
{
    [Serializable]
    public class Settings
    {
        public EquipmentControlMode equipmentControlMode;
    }

    static ControllerSettingsManager _instance;

    public static ControllerSettingsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ControllerSettingsManager();
            return _instance;
        }
    }

    public Settings settings = new Settings();
}
