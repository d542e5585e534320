namespace Solitaire
{
    /// <summary>
    /// Parameterless handler that a GameplayEvent fires for its Object kind (see DelegatesTypes.Object).
    /// </summary>
    public delegate void ObjectDelegate();
}
