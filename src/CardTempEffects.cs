namespace Solitaire
{
    /// <summary>
    /// Temporary effects put on field cards while a level runs; levels list them by number in
    /// TempEffectsIDInLevel. Blank is none.
    /// </summary>
    public enum CardTempEffects
    {
        Blank,
        TempEffect1,
        TempEffect2
    }
}
