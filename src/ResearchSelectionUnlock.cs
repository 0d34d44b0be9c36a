using System;

// The unlock the player picked at the research pedestal.
[Serializable]
public class ResearchSelectionUnlock
{
    public Unlock unlock;

    public int GetId()
    {
        return unlock.GetId();
    }
}
