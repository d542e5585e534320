/*
 * Static holders for the current gameplay level and background sprite. Static fields outlive scene
 * loads, so a value set in one scene can be read in the next until it is overwritten.
 */
using UnityEngine;

namespace Solitaire
{
    public class Buffer
    {
        private static GameplayLevel currentLevel;
        private static Sprite currentSpriteBackground;

        public static GameplayLevel CurrentLevel
        {
            get { return currentLevel; }
            set { currentLevel = value; }
        }
        public static Sprite CurrentSpriteBackground
        {
            get { return currentSpriteBackground; }
            set { currentSpriteBackground = value; }
        }
    }
}
