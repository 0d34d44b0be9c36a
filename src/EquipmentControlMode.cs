// How a gamepad drives the held tool.
public enum EquipmentControlMode
{
    ONE_BUTTON
}
