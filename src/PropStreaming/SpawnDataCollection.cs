using System.Collections.Generic;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// A set of props to stream: the data of each prefab type (by typeID) and where each prop goes.
    /// </summary>
    public class SpawnDataCollection : ScriptableObject
    {
        public List<StreamableData> propTypes;
        public List<SpawnData> spawnData;
    }
}
