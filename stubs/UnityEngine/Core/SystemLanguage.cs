// Stand-in for the Unity engine: UnityEngine.SystemLanguage (the languages used, with Unity's values).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Czech = 7,
        Dutch = 9,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34
    }
}
