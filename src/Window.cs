using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Common base of the game's window components.
    /// </summary>
    public class Window : MonoBehaviour
    {
    }
}
