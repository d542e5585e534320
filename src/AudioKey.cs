namespace Solitaire
{
    /// <summary>
    /// Names a track or a sound; AudioController finds the AudioObject with the matching key.
    /// </summary>
    public enum AudioKey
    {
        TitleTrack,
        GameplayTrack1,
        GameplayTrack2,
        GameplayTrack3,
        GameplayTrack4,
        Click1,
        Click2,
        Click3,
        CoinMove,
        ResourceMove,
        BowShooting,
        DistributionOfCards,
        EndCombo,
        Gameover,
        LevelComplete,
        SkillReset,
        SkillUsed,
        TrophyAchieved
    }
}
