using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    /// <summary>
    /// One card of a level (GameplayController.CardPrefab, with an Animator, a BoxCollider2D trigger,
    /// a Rigidbody2D and an inactive GameplayCardEffect child). A click is the player's move; the
    /// cards lying on it are learnt from trigger contacts with the other field cards.
    /// </summary>
    public class GameplayCard : MonoBehaviour
    {
        [SerializeField]
        private GameObject mainElementsObject;
        [SerializeField]
        private SpriteRenderer faceSpriteRenderer;
        [SerializeField]
        private SpriteRenderer shirtSpriteRenderer;
        [Space, SerializeField]
        private GameObject cardSelectionBorderObject;
        [SerializeField]
        private GameObject cardExtraSelectionBorderObject;
        [SerializeField]
        private GameObject arrowObject;
        [Space, SerializeField]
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
        private bool isPlayable;
        [SerializeField]
        private bool isInDeck;
        [SerializeField]
        private bool isForceClick;
        [SerializeField]
        private int layer;
        [HideInInspector]
        private bool isMove;
        [HideInInspector]
        private Vector3 finishPosition;
        [HideInInspector]
        private GameplayCardEffect effect;
        [HideInInspector]
        private GameplayCardTempEffect tempEffect;
        [HideInInspector]
        private CurrencyMovingObject currencyMovingObject;
        [HideInInspector]
        private Rigidbody2D rigibody;
        [HideInInspector]
        private Animator animator;
        [HideInInspector]
        private List<GameplayCard> topLyingCards = new List<GameplayCard>();
        [HideInInspector]
        private List<GameplayCard> bottomLyingCards = new List<GameplayCard>();

        public GameObject MainElementsObject { get => mainElementsObject; set => mainElementsObject = value; }
        public SpriteRenderer FaceSpriteRenderer { get => faceSpriteRenderer; set => faceSpriteRenderer = value; }
        public SpriteRenderer ShirtSpriteRenderer { get => shirtSpriteRenderer; set => shirtSpriteRenderer = value; }
        public GameObject CardSelectionBorderObject { get => cardSelectionBorderObject; set => cardSelectionBorderObject = value; }
        public GameObject CardExtraSelectionBorderObject { get => cardExtraSelectionBorderObject; set => cardExtraSelectionBorderObject = value; }
        public GameObject ArrowObject { get => arrowObject; set => arrowObject = value; }
        public CardSuits Suit { get => suit; set => suit = value; }
        /// <summary>
        /// Setting the value redraws the face.
        /// </summary>
        public CardValues Value
        {
            get => value;
            set
            {
                this.value = value;
                LoadAppearance();
            }
        }
        public bool IsStatic { get => isStatic; set => isStatic = value; }
        public bool IsWildCard { get => isWildCard; set => isWildCard = value; }
        public bool IsActive { get => isActive; set => isActive = value; }
        public bool IsPlayable { get => isPlayable; set => isPlayable = value; }
        public bool IsInDeck { get => isInDeck; set => isInDeck = value; }
        public bool IsForceClick { get => isForceClick; set => isForceClick = value; }
        public int Layer { get => layer; set => layer = value; }
        public bool IsMove { get => isMove; set => isMove = value; }
        public Vector3 FinishPosition { get => finishPosition; set => finishPosition = value; }
        public GameplayCardEffect Effect { get => effect; set => effect = value; }
        public GameplayCardTempEffect TempEffect { get => tempEffect; set => tempEffect = value; }
        public CurrencyMovingObject CurrencyMovingObject { get => currencyMovingObject; set => currencyMovingObject = value; }
        public Rigidbody2D Rigibody { get => rigibody; set => rigibody = value; }
        public Animator Animator { get => animator; set => animator = value; }
        public List<GameplayCard> TopLyingCards { get => topLyingCards; set => topLyingCards = value; }
        public List<GameplayCard> BottomLyingCards { get => bottomLyingCards; set => bottomLyingCards = value; }

        private void Awake()
        {
            Rigibody = GetComponent<Rigidbody2D>();
            Animator = GetComponent<Animator>();
        }
        /// <summary>
        /// The player's move, stored first for undo. Nothing answers under the UI blocker, and only
        /// force-clickable cards do while a window or a tutorial page is open.
        /// </summary>
        private void OnMouseDown()
        {
            GameplayController tempController = GameplayController.Instance;

            if (tempController.UIBlockerObject.activeInHierarchy || ((Game.Instance.AnyWindowActive || TutorialController.Instance.TutorialIsActive()) && !IsForceClick))
            {
                return;
            }

            if (tempController.DestroyEffectAvailable)
            {
                if (tempController.CardsOnThePlayingField.Contains(this) && !IsWildCard)
                {
                    StoreMove();
                    RemoveEffect(() => tempController.DestroyCard(this), false);
                }
            }
            else if (IsInDeck)
            {
                StoreMove();
                tempController.AddLastCardInDeckToCollection();
            }
            else if (IsPlayable && IsActive && TopLyingCards.Count == 0 && tempController.CanBeCollected(this) && !IsHeldByEffect())
            {
                StoreMove();
                RemoveEffect(() => tempController.AddCardToCollection(this), false);
            }
        }
        /// <summary>
        /// Only playable field cards cover one another, the higher layer lying on the lower. Stay
        /// rather than Enter, so that cards dealt onto each other are linked once they are playable.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collision)
        {
            GameplayCard tempCard = collision.GetComponent<GameplayCard>();

            if (tempCard != null && IsPlayable && tempCard.IsPlayable && GameplayController.Instance.CardsOnThePlayingField.Contains(this) && GameplayController.Instance.CardsOnThePlayingField.Contains(tempCard))
            {
                if (tempCard.Layer > Layer && !TopLyingCards.Contains(tempCard))
                {
                    TopLyingCards.Add(tempCard);
                }
                else if (tempCard.Layer < Layer && !BottomLyingCards.Contains(tempCard))
                {
                    BottomLyingCards.Add(tempCard);
                }
            }
        }
        /// <summary>
        /// A card that lay on this one and has left may uncover it.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            GameplayCard tempCard = collision.GetComponent<GameplayCard>();

            if (tempCard != null)
            {
                BottomLyingCards.Remove(tempCard);

                if (TopLyingCards.Remove(tempCard))
                {
                    Check(true);
                }
            }
        }
        /// <summary>
        /// The 12-argument form: neither playable nor in the deck (the caller sets both).
        /// </summary>
        public void Initialize(CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, CardEffects effect, int effectParameter, CardEffects extraEffect, int extraEffectParameter, int currentEffectParameter, CardTempEffects tempEffect)
        {
            Initialize(suit, value, isStatic, isWildCard, isActive, layer, false, false, effect, effectParameter, extraEffect, extraEffectParameter, currentEffectParameter, tempEffect);
        }
        /// <summary>
        /// Sets the card up and draws it; the caller places and turns it. The extra effect is not
        /// kept (undo steps save it as Blank).
        /// </summary>
        public void Initialize(CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, bool isPlayable, bool isInDeck, CardEffects effect, int effectParameter, CardEffects extraEffect, int extraEffectParameter, int currentEffectParameter, CardTempEffects tempEffect)
        {
            Suit = suit;
            IsStatic = isStatic;
            IsWildCard = isWildCard;
            IsActive = isActive;
            Layer = layer;
            IsPlayable = isPlayable;
            IsInDeck = isInDeck;
            Value = value;

            if (effect != CardEffects.Blank)
            {
                Effect = GetComponentInChildren<GameplayCardEffect>(true);
                Effect.Initialize(this, effect, effectParameter, currentEffectParameter);
            }

            if (tempEffect != CardTempEffects.Blank)
            {
                CreateTempEffect(tempEffect);
            }
        }
        /// <summary>
        /// Face and shirt for the profile's chosen suit and shirt sets.
        /// </summary>
        public void LoadAppearance()
        {
            Profile tempProfile = ProfilesController.Instance.CurrentProfile;

            FaceSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Cards/Suits " + tempProfile.SelectedSuitIndex.ToString() + "/" + (Value == CardValues.Joker ? Value.ToString() : Suit.ToString() + " " + Value.ToString()));
            ShirtSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Cards/Shirts/Shirt " + tempProfile.SelectedShirtIndex.ToString());
        }
        /// <summary>
        /// stopCurrentMove drops a move still running, so the new one alone drives the card.
        /// </summary>
        public void MoveForTime(Vector3 targetLocalPosition, float time, bool stopCurrentMove, UnityAction onFinish = null)
        {
            MoveForTimeWithDelay(targetLocalPosition, time, 0, stopCurrentMove, onFinish);
        }
        public void MoveForTimeWithDelay(Vector3 targetLocalPosition, float time, float delay, bool stopCurrentMove, UnityAction onFinish)
        {
            if (stopCurrentMove)
            {
                StopAllCoroutines();
            }

            StartCoroutine(Moving(targetLocalPosition, time, delay, onFinish));
        }
        public void Enable()
        {
            IsActive = true;
            MainElementsObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        public void Disable()
        {
            IsActive = false;
            MainElementsObject.transform.localRotation = Quaternion.Euler(Vector3.up * 180);
        }
        public void EnableArrow(bool value)
        {
            ArrowObject.SetActive(value);
        }
        public void PlayAnimation(string animationName)
        {
            Animator.enabled = true;
            Animator.Play(animationName);
        }
        public Quaternion GetMainElementsRotation()
        {
            return MainElementsObject.transform.localRotation;
        }
        /// <summary>
        /// Takes the effect off the card and out of the controller's Effects, then runs onRemoved
        /// at once, also when the card has no effect. playAnimation shows the effect going.
        /// </summary>
        public void RemoveEffect(UnityAction onRemoved, bool playAnimation)
        {
            if (Effect != null)
            {
                GameplayController.Instance.Effects[Effect.Effect].Remove(Effect);
                Effect.gameObject.SetActive(false);
                Effect = null;

                if (playAnimation)
                {
                    PlayAnimation("Effect Disappearance");
                }
            }

            onRemoved?.Invoke();
        }
        public void CreateTempEffect(CardTempEffects tempEffect)
        {
            TempEffect = new GameplayCardTempEffect(tempEffect);
        }
        /// <summary>
        /// Shows that this card could have been taken before the player drew from the deck.
        /// </summary>
        public void Drag()
        {
            PlayAnimation("Drag");
        }
        /// <summary>
        /// Turns the card up when value is set and nothing lies on it any more.
        /// </summary>
        public void Check(bool value)
        {
            if (value && TopLyingCards.Count == 0 && !IsActive)
            {
                Enable();
            }
        }
        /// <summary>
        /// Block, the stamps and KingChain hold the card; a burning card is held until the current
        /// card has its colour.
        /// </summary>
        private bool IsHeldByEffect()
        {
            if (Effect == null)
            {
                return false;
            }

            bool tempCurrentIsRed = GameplayController.Instance.CurrentCardSuit == CardSuits.Hearts || GameplayController.Instance.CurrentCardSuit == CardSuits.Diamonds;

            switch (Effect.Effect)
            {
                case CardEffects.Block:
                case CardEffects.KingStamp:
                case CardEffects.RedStamp:
                case CardEffects.BlackStamp:
                case CardEffects.KingChain:
                    return true;
                case CardEffects.RedBurning:
                    return !tempCurrentIsRed;
                case CardEffects.BlackBurning:
                    return tempCurrentIsRed;
                default:
                    return false;
            }
        }
        private void StoreMove()
        {
            GameplayController.Instance.AddCardsStateToBuffer();
            GameplayController.Instance.RemoveLastActionButtonState.Enabled();
        }
        /// <summary>
        /// Lerp ends exactly on the target once the time has passed.
        /// </summary>
        private IEnumerator Moving(Vector3 targetLocalPosition, float time, float delay, UnityAction onFinish)
        {
            IsMove = true;
            FinishPosition = targetLocalPosition;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            Vector3 tempBasePosition = transform.localPosition;
            float tempCurrentTime = 0;

            while (transform.localPosition != targetLocalPosition)
            {
                tempCurrentTime += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetLocalPosition, tempCurrentTime / time);

                yield return null;
            }

            IsMove = false;
            onFinish?.Invoke();
        }
    }
}
