namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Double kind (see DelegatesTypes.Double).
    /// </summary>
    public delegate void DoubleDelegate();
}
