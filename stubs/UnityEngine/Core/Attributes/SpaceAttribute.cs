// Stand-in for the Unity engine: UnityEngine.SpaceAttribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        /// <summary>
        /// height is dropped here; Unity stores it in a height field.
        /// </summary>
        public SpaceAttribute(float height)
        {
        }
    }
}
