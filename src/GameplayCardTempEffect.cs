namespace Solitaire
{
    /// <summary>
    /// The temporary effect a card holds; the card has none while its TempEffect is null.
    /// </summary>
    public class GameplayCardTempEffect
    {
        private CardTempEffects effect;

        public CardTempEffects Effect { get => effect; set => effect = value; }

        public GameplayCardTempEffect(CardTempEffects effect)
        {
            Effect = effect;
        }
    }
}
