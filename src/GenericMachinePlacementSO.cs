// A builder info that places a plain machine with no model of its own.
public abstract class GenericMachinePlacementSO : BuilderInfo
{
}
