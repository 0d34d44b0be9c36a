// Something the player built, as the element queries see it.
public class BuiltElement
{
}
