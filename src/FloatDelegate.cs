namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Float kind (see DelegatesTypes.Float).
    /// </summary>
    public delegate void FloatDelegate();
}
