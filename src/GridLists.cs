using System.Collections.Generic;

// Machine lists by grid index, growing as indices are asked for.
public class GridLists
{
    List<GridMachine>[] lists = new List<GridMachine>[GridHash.Count];

    public ref List<GridMachine> this[int index]
    {
        get
        {
            if (index >= lists.Length)
                System.Array.Resize(ref lists, index + 1);
            return ref lists[index];
        }
    }
}
