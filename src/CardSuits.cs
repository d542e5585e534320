namespace Solitaire
{
    /// <summary>
    /// Card suits; Diamonds and Hearts are red, Clubs and Spades black.
    /// </summary>
    public enum CardSuits
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }
}
