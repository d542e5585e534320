namespace Solitaire
{
    /// <summary>
    /// Animator state a dialog step plays, by name; Empty plays nothing.
    /// </summary>
    public enum DialogAnimations
    {
        Empty,
        Appearance,
        Shake
    }
}
