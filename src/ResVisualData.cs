using System;

// Where an item on a belt is drawn.
[Serializable]
public struct ResVisualData
{
}
