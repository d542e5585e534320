// Stand-in for the Unity engine: UnityEngine.Texture2D (sizes only, no pixels).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
