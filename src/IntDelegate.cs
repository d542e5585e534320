namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Int kind (see DelegatesTypes.Int).
    /// </summary>
    public delegate void IntDelegate();
}
