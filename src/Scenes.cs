namespace Solitaire
{
    /// <summary>
    /// Scene names as the build knows them.
    /// </summary>
    public static class Scenes
    {
        public const string Title = "Title";
        public const string Map = "Map";
        public const string Gameplay = "Gameplay";
        public const string Minigame = "Minigame";
        public const string Trophies = "Trophies";
    }
}
