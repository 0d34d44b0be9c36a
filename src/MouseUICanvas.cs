using UnityEngine;

public class MouseUICanvas : MonoBehaviour
{
    // The cursor's picture, moved where a menu wants it.
    public RectTransform cursorTextureRect;
}
