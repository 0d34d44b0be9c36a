// One choice of a tool's option menu.
public class Option<T>
{
    public T value;
}
