using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// Names one streamed prop: its chunk, its prefab type and its index among that type's props in
    /// the chunk. The chunk's prefab data keeps one lookup per prop, so the same object is handed out.
    /// </summary>
    public class InstanceLookup
    {
        public int chunkIndex;
        public ushort typeID;
        public ushort index;

        public InstanceLookup(int chunkIndex, ushort typeID, ushort index)
        {
            this.chunkIndex = chunkIndex;
            this.typeID = typeID;
            this.index = index;
        }

        public ScannableData scannableData => PropManager.instance.GetScannableData(typeID, out var scanData) ? scanData : null;

        public float DistanceToScanner(Vector3 scannerPosition)
        {
            return PropManager.instance.GetPropData(this, out SpawnData spawnData) ? Vector3.Distance(spawnData.position, scannerPosition) : float.MaxValue;
        }
    }
}
