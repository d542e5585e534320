// Stand-in for the Unity engine: UnityEngine.KeyCode (the keys used, with Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        R = 114, Keypad0 = 256, Keypad1 = 257, Keypad5 = 261, Keypad7 = 263, Keypad9 = 265,
        KeypadPeriod = 266, KeypadPlus = 270, F1 = 282
    }
}
