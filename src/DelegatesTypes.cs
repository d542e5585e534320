namespace Solitaire
{
    /// <summary>
    /// Selects which delegate of a GameplayEvent fires, and which delegate type a Parameter binds.
    /// </summary>
    public enum DelegatesTypes
    {
        Void,
        Bool,
        Int,
        String,
        Float,
        Double,
        Object
    }
}
