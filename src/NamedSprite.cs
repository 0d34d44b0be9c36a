using System;
using UnityEngine;

// A sprite with a stable id (the terrain manipulator's size options use the ids in Statics).
[Serializable]
public class NamedSprite
{
    public string id;

    public Sprite sprite;
}
