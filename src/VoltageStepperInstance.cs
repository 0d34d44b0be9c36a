// A voltage stepper: whether it runs and whether it is stepping voltage now.
public class VoltageStepperInstance
{
    public bool isOperational;
    public bool stepping;

    public void IsVoltageBeingStepped(out bool voltageBeingStepped)
    {
        voltageBeingStepped = stepping;
    }
}
