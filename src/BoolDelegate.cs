namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Bool kind (see DelegatesTypes.Bool).
    /// </summary>
    public delegate void BoolDelegate();
}
