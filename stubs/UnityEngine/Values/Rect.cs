// Stand-in for the Unity engine: UnityEngine.Rect.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps only width and height; the constructor drops x and y, which Unity stores.
    /// </summary>
    [Serializable]
    public struct Rect
    {
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
