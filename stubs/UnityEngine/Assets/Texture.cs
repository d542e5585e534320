// Stand-in for the Unity engine: UnityEngine.Texture.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }
}
