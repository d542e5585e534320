namespace Solitaire
{
    /// <summary>
    /// The fate chosen in a profile; None until one is selected.
    /// </summary>
    public enum FateTypes
    {
        None
    }
}
