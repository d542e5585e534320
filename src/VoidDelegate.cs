namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Void kind (see DelegatesTypes.Void).
    /// </summary>
    public delegate void VoidDelegate();
}
