using UnityEngine;

namespace CatProtocol
{
    // The machine info panel: remembers which machine type the player is inspecting.
    public class InfoManager : MonoBehaviour
    {
        public static InfoManager instance;

        public BuilderInfo selectedBuilderInfo;

        public void Awake()
        {
            instance = this;
        }
    }
}
