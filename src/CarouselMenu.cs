using UnityEngine;
using UnityEngine.UI;

// A menu of the carousel (tabbed) UI; _openButton is the toolbar button that opens it.
public class CarouselMenu : MonoBehaviour
{
    public Button _openButton;
}
