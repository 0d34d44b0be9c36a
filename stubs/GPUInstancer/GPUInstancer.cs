// Stand-in for GPU Instancer (GPU instancing package): holders only; nothing is drawn.
using UnityEngine;

namespace GPUInstancer
{
    public class GPUInstancerPrefabManager : MonoBehaviour
    {
    }

    public class GPUInstancerPrefabPrototype : ScriptableObject
    {
        public int prefabManagerId;
    }
}
