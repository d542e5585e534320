/*
 * Holds one card's saved values as Unity-serialized private fields behind plain get/set
 * properties. Every constructor ends in the full seventeen-argument one. The card constructor
 * reads a live GameplayCard, the (card, position, rotation) one then overwrites where the card
 * stands, the copy constructor duplicates another state, and the shorter value list fills
 * IsPlayable and IsInDeck with false. Nothing here checks or limits a value; what is stored is
 * what the caller passed.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// The saved form of one card: a layout entry of a level file, an undo step, and a collected
    /// wild card kept in the profile.
    /// </summary>
    [Serializable]
    public class GameplayCardState
    {
        [SerializeField]
        private Vector3 position;
        /// <summary>
        /// Both rotation fields start at identity, so a state made with the empty constructor holds
        /// a usable rotation; Quaternion's default is all zeros, which is not one.
        /// </summary>
        [SerializeField]
        private Quaternion rotation = Quaternion.identity;
        [SerializeField]
        private Quaternion mainElementsRotation = Quaternion.identity;
        [SerializeField]
        private CardSuits suit;
        [SerializeField]
        private CardValues value;
        [SerializeField]
        private bool isStatic;
        [SerializeField]
        private bool isWildCard;
        [SerializeField]
        private bool isActive;
        [SerializeField]
        private int layer;
        [SerializeField]
        private bool isPlayable;
        [SerializeField]
        private bool isInDeck;
        /// <summary>
        /// When the card has no Effect, the card constructor stores Blank with EffectParameter and
        /// CurrentEffectParameter both 0; extra effect values survive only through the copy and
        /// value constructors.
        /// </summary>
        [SerializeField]
        private CardEffects effect;
        [SerializeField]
        private int effectParameter;
        [SerializeField]
        private CardEffects extraEffect;
        [SerializeField]
        private int extraEffectParameter;
        [SerializeField]
        private int currentEffectParameter;
        /// <summary>
        /// A card without a TempEffect is saved as CardTempEffects.Blank.
        /// </summary>
        [SerializeField]
        private CardTempEffects tempEffect;

        public Vector3 Position { get => position; set => position = value; }
        public Quaternion Rotation { get => rotation; set => rotation = value; }
        public Quaternion MainElementsRotation { get => mainElementsRotation; set => mainElementsRotation = value; }
        public CardSuits Suit { get => suit; set => suit = value; }
        /// <summary>
        /// In the setter, value is the implicit parameter, so the field needs this.; the getter has
        /// no such parameter, so there value means the field.
        /// </summary>
        public CardValues Value { get => value; set => this.value = value; }
        public bool IsStatic { get => isStatic; set => isStatic = value; }
        public bool IsWildCard { get => isWildCard; set => isWildCard = value; }
        public bool IsActive { get => isActive; set => isActive = value; }
        public int Layer { get => layer; set => layer = value; }
        public bool IsPlayable { get => isPlayable; set => isPlayable = value; }
        public bool IsInDeck { get => isInDeck; set => isInDeck = value; }
        public CardEffects Effect { get => effect; set => effect = value; }
        public int EffectParameter { get => effectParameter; set => effectParameter = value; }
        public CardEffects ExtraEffect { get => extraEffect; set => extraEffect = value; }
        public int ExtraEffectParameter { get => extraEffectParameter; set => extraEffectParameter = value; }
        public int CurrentEffectParameter { get => currentEffectParameter; set => currentEffectParameter = value; }
        public CardTempEffects TempEffect { get => tempEffect; set => tempEffect = value; }

        /// <summary>
        /// Leaves the field defaults: identity rotations, zero position, layer and parameters,
        /// false flags, and each enum at its zero value.
        /// </summary>
        public GameplayCardState()
        {
        }
        /// <summary>
        /// The card as it is now, at its local position and rotation. A card keeps no extra effect,
        /// so that is saved as Blank.
        /// </summary>
        public GameplayCardState(GameplayCard card) : this(card.transform.localPosition, card.transform.localRotation, card.GetMainElementsRotation(), card.Suit, card.Value, card.IsStatic, card.IsWildCard, card.IsActive, card.Layer, card.IsPlayable, card.IsInDeck, card.Effect != null ? card.Effect.Effect : CardEffects.Blank, card.Effect != null ? card.Effect.EffectParameter : 0, CardEffects.Blank, 0, card.Effect != null ? card.Effect.CurrentEffectParameter : 0, card.TempEffect != null ? card.TempEffect.Effect : CardTempEffects.Blank)
        {
        }
        /// <summary>
        /// Position and Rotation replace the card's local transform values, while everything else,
        /// MainElementsRotation included, still comes from the card; a card at local (0,0,0) saved
        /// with (2,1,0) keeps its suit, value and effects but records (2,1,0).
        /// </summary>
        public GameplayCardState(GameplayCard card, Vector3 position, Quaternion rotation) : this(card)
        {
            Position = position;
            Rotation = rotation;
        }
        /// <summary>
        /// Every field is a struct, enum, int or bool, so the copy shares no state with other, and
        /// changing one afterwards leaves the other alone.
        /// </summary>
        public GameplayCardState(GameplayCardState other) : this(other.Position, other.Rotation, other.MainElementsRotation, other.Suit, other.Value, other.IsStatic, other.IsWildCard, other.IsActive, other.Layer, other.IsPlayable, other.IsInDeck, other.Effect, other.EffectParameter, other.ExtraEffect, other.ExtraEffectParameter, other.CurrentEffectParameter, other.TempEffect)
        {
        }
        /// <summary>
        /// A card that is neither playable nor in the deck.
        /// </summary>
        public GameplayCardState(Vector3 position, Quaternion rotation, Quaternion mainElementsRotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, CardEffects effect, int effectParameter, CardEffects extraEffect, int extraEffectParameter, int currentEffectParameter, CardTempEffects tempEffect) : this(position, rotation, mainElementsRotation, suit, value, isStatic, isWildCard, isActive, layer, false, false, effect, effectParameter, extraEffect, extraEffectParameter, currentEffectParameter, tempEffect)
        {
        }
        /// <summary>
        /// Five bools and four ints sit among the parameters, so swapping two of the same type
        /// still compiles; the overload without isPlayable and isInDeck is told apart only by its
        /// argument count.
        /// </summary>
        public GameplayCardState(Vector3 position, Quaternion rotation, Quaternion mainElementsRotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, bool isPlayable, bool isInDeck, CardEffects effect, int effectParameter, CardEffects extraEffect, int extraEffectParameter, int currentEffectParameter, CardTempEffects tempEffect)
        {
            // Assigns through the properties, which write straight to the serialized fields with
            // no checks.
            Position = position;
            Rotation = rotation;
            MainElementsRotation = mainElementsRotation;
            Suit = suit;
            Value = value;
            IsStatic = isStatic;
            IsWildCard = isWildCard;
            IsActive = isActive;
            Layer = layer;
            IsPlayable = isPlayable;
            IsInDeck = isInDeck;
            Effect = effect;
            EffectParameter = effectParameter;
            ExtraEffect = extraEffect;
            ExtraEffectParameter = extraEffectParameter;
            CurrentEffectParameter = currentEffectParameter;
            TempEffect = tempEffect;
        }
    }
}
