// A power network: its id and the power it carries.
public class PowerNet
{
    public int ID;
    public ushort power;
}
