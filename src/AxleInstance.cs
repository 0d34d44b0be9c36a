// An axle carrying power from a generator or water wheel.
public class AxleInstance
{
    public bool isOperational;
}
