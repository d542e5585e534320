namespace Solitaire
{
    /// <summary>
    /// Effects a level puts on field cards (see GameplayCardEffect). Block, the stamps and KingChain
    /// keep a card from being taken until they are lifted; a burning card is taken only after a
    /// card of its colour. AddingCard and RemovingCard count down the cards taken from the field.
    /// </summary>
    public enum CardEffects
    {
        Blank,
        Block,
        KingStamp,
        RedStamp,
        BlackStamp,
        KingChain,
        RedBurning,
        BlackBurning,
        AddingCard,
        RemovingCard
    }
}
