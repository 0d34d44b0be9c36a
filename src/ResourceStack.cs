using System;

[Serializable]
public struct ResourceStack
{
    public int resId;
    public int count;

    public ResourceStack(int resId, int count)
    {
        this.resId = resId;
        this.count = count;
    }
}
