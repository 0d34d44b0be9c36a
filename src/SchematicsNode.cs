using UnityEngine.UI;

// A node of the production graph UI (for items of type T) and its button.
public class SchematicsNode<T>
{
    public Button button;
}
