using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// The effect a card holds, on an inactive child of the card prefab that the card turns on
    /// when its effect is not Blank. It shows the effect's art, its count on both faces and, for
    /// KingStamp, six marks (0/1 Jack, 2/3 Queen, 4/5 King) that go out as those are taken.
    /// </summary>
    public class GameplayCardEffect : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer mainSpriteRenderer;
        [SerializeField]
        private TMP_Text cardEffectParameterBackText;
        [SerializeField]
        private TMP_Text cardEffectParameterFrontText;
        [SerializeField]
        private List<GameObject> extraImagesObjects;
        [HideInInspector]
        private GameplayCard cardOwner;
        [HideInInspector]
        private CardEffects effect;
        [HideInInspector]
        private int effectParameter;
        [HideInInspector]
        private int currentEffectParameter;

        public SpriteRenderer MainSpriteRenderer { get => mainSpriteRenderer; set => mainSpriteRenderer = value; }
        public TMP_Text CardEffectParameterBackText { get => cardEffectParameterBackText; set => cardEffectParameterBackText = value; }
        public TMP_Text CardEffectParameterFrontText { get => cardEffectParameterFrontText; set => cardEffectParameterFrontText = value; }
        public List<GameObject> ExtraImagesObjects { get => extraImagesObjects; set => extraImagesObjects = value; }
        public GameplayCard CardOwner { get => cardOwner; set => cardOwner = value; }
        public CardEffects Effect { get => effect; set => effect = value; }
        public int EffectParameter { get => effectParameter; set => effectParameter = value; }
        public int CurrentEffectParameter { get => currentEffectParameter; set => currentEffectParameter = value; }

        /// <summary>
        /// A current count of 0 (a new card) starts the count at effectParameter.
        /// </summary>
        public void Initialize(GameplayCard owner, CardEffects effect, int effectParameter, int currentEffectParameter)
        {
            CardOwner = owner;
            Effect = effect;
            EffectParameter = effectParameter;
            CurrentEffectParameter = currentEffectParameter == 0 ? effectParameter : currentEffectParameter;
            MainSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Effects/" + effect.ToString());

            for (int i = 0; i < ExtraImagesObjects.Count; i++)
            {
                ExtraImagesObjects[i].SetActive(effect == CardEffects.KingStamp);
            }

            ResetParameterText();
            gameObject.SetActive(true);
        }
        public void EnableExtraImage(int index, bool value)
        {
            ExtraImagesObjects[index].SetActive(value);
        }
        /// <summary>
        /// One step of the count (the controller lifts stamps at 0). At 0 AddingCard adds a card to
        /// the deck and RemovingCard takes its top card away; both count again.
        /// </summary>
        public void DecreaseParameter()
        {
            GameplayController tempController = GameplayController.Instance;

            CurrentEffectParameter--;

            if (CurrentEffectParameter == 0)
            {
                if (Effect == CardEffects.AddingCard && tempController.AddingCardsAvailable)
                {
                    tempController.CardsInDeck.Add(tempController.CreateCard(tempController.DeckCardPosition + tempController.DeckSize / tempController.Level.CardsInDeckCount * tempController.CardsInDeck.Count, Quaternion.Euler(Vector3.up * 180), (CardSuits)Random.Range(0, 4), (CardValues)Random.Range(1, 14), false, false, false, tempController.CardsInDeck.Count, false, true, true, CardEffects.Blank, 0));
                }
                else if (Effect == CardEffects.RemovingCard && tempController.CardsInDeck.Count > 0)
                {
                    GameplayCard tempCard = tempController.CardsInDeck[tempController.CardsInDeck.Count - 1];

                    tempController.CardsInDeck.Remove(tempCard);
                    tempController.Cards.Remove(tempCard);
                    Destroy(tempCard.gameObject);
                }

                if (Effect == CardEffects.AddingCard || Effect == CardEffects.RemovingCard)
                {
                    CurrentEffectParameter = EffectParameter;
                }
            }

            ResetParameterText();
        }
        /// <summary>
        /// KingChain shows the combo steps still needed, as the controller keeps it; the others
        /// show their count, and nothing when they have none.
        /// </summary>
        private void ResetParameterText()
        {
            string tempText = EffectParameter > 0 ? (Effect == CardEffects.KingChain ? EffectParameter - GameplayController.Instance.ComboCollected : CurrentEffectParameter).ToString() : "";

            CardEffectParameterBackText.text = tempText;
            CardEffectParameterFrontText.text = tempText;
        }
    }
}
