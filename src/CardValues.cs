namespace Solitaire
{
    /// <summary>
    /// Card values, Ace = 1 to King = 13. Joker (0) is the bought wild card's value and also
    /// stands for "no current card".
    /// </summary>
    public enum CardValues
    {
        Joker = 0,
        Ace = 1,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King
    }
}
