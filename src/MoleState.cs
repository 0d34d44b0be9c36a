// The state the terrain manipulator pushes when it is switched on: the hand pose to return to.
public class MoleState
{
    public object gloveIKData;

    public object pose;
}
