using System.Collections.Generic;

// Lists lent out and given back, so queries do not allocate each time.
public static class ListPool<T>
{
    static readonly Stack<Pooled> free = new Stack<Pooled>();

    public static Pooled Claim()
    {
        return free.Count > 0 ? free.Pop() : new Pooled();
    }

    public class Pooled : List<T>
    {
        public void Relinquish()
        {
            Clear();
            free.Push(this);
        }
    }
}
