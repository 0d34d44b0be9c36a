// What a powered machine asks for (demand) and what its network still gives it (remainingPower).
public class PowerSupply
{
    public float remainingPower;
    public float demand;
}
