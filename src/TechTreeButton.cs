using UnityEngine;

// The clickable part of a tech tree widget.
public class TechTreeButton : MonoBehaviour
{
    public enum ButtonType
    {
        TECH_TREE_NODE,
    }
}
