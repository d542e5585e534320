/*
 * Gives UnityEvent<object> a concrete serializable type that Unity's inspector can show.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [System.Serializable]
    public class Event : UnityEvent<object>
    {
    };
}
