using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// A list of Vector2 values edited as one inspector entry.
    /// </summary>
    [System.Serializable]
    public class ItemVector2Part
    {
        [SerializeField] private List<Vector2> vector2s = new List<Vector2>();

        public List<Vector2> Vector2s { get => vector2s; set => vector2s = value; }
    }
}
