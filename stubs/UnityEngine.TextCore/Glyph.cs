// Stand-in for UnityEngine.TextCore (Unity engine): GlyphMetrics and GlyphRect, glyph layout values held as data.
using System;

namespace UnityEngine.TextCore
{
    [Serializable]
    public struct GlyphMetrics
    {
        public float width;
        public float height;
        public float horizontalBearingX;
        public float horizontalBearingY;
        public float horizontalAdvance;
    }

    [Serializable]
    public struct GlyphRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }
}
