using System;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// Where one prop of a prefab type is placed in the world.
    /// </summary>
    [Serializable]
    public struct SpawnData
    {
        public ushort typeID;
        public Vector3 position;
    }
}
