/// <summary>
/// How inventory clicks work: one click per action, or a right click that also moves a stack.
/// </summary>
public enum ClickMode
{
    OneClick,
    TwoClick_Stack
}
