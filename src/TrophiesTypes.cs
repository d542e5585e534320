namespace Solitaire
{
    /// <summary>
    /// The value is the trophy number used for its texture and localization keys.
    /// </summary>
    public enum TrophiesTypes
    {
        TrophiesType1 = 1,
        TrophiesType2,
        TrophiesType3,
        TrophiesType4,
        TrophiesType5,
        TrophiesType6,
        TrophiesType7,
        TrophiesType8,
        TrophiesType9,
        TrophiesType10,
        TrophiesType11,
        TrophiesType12
    }
}
