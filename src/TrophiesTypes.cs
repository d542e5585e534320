namespace Solitaire
{
    /// <summary>
    /// The value is the trophy number used for its texture and localization keys.
    /// </summary>
    public enum TrophiesTypes
    {
        TrophiesType1 = 1,
        TrophiesType2 = 2,
        TrophiesType3 = 3,
        TrophiesType4 = 4,
        TrophiesType5 = 5,
        TrophiesType6 = 6,
        TrophiesType7 = 7,
        TrophiesType8 = 8,
        TrophiesType9 = 9,
        TrophiesType10 = 10,
        TrophiesType11 = 11,
        TrophiesType12 = 12
    }
}
