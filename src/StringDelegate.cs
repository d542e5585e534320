namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its String kind (see DelegatesTypes.String).
    /// </summary>
    public delegate void StringDelegate();
}
