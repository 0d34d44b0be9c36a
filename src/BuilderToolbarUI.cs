using UnityEngine;

// The build toolbar's HUD: how the last page change was made, and the info panel of the hovered entry.
public class BuilderToolbarUI : MonoBehaviour
{
    public static BuilderToolbarUI instance;

    public static HoveredInfoDisplay globalHoveredInfoDisplay;

    public bool lastPageChangeInputWasVertical;

    public void Awake()
    {
        instance = this;
    }

    public class HoveredInfoDisplay : MonoBehaviour
    {
        public ResourceInfo info;
    }
}
