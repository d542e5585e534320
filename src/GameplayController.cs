/*
 * Runs one solitaire level: it reads the level layout from XML, spawns card objects into the deck,
 * the playing field and the wild-card slots, deals them out, and then moves cards onto a
 * collection pile while tracking the card to follow, the combo, earned currencies and card
 * effects. Awake publishes the static Instance, and LoadLevel is a separate call; its dealing
 * coroutine finishes by drawing the first deck card and raising "Cards Handed Out". Collecting or
 * destroying a card goes through AddCardToCollection or DestroyCard, which update the shared lists
 * and the Effects registry and then call CheckLevelToComplete, which leads into
 * ConvertCardsInDeckToCurrency and CompleteLevel. Several actions first call
 * AddCardsStateToBuffer, and RemoveCardsStateFromBuffer rebuilds every card from that single
 * snapshot. Named GameplayEvents let other components hook steps such as combos, collected
 * resources or a lack of moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// The static Instance is overwritten by whichever controller last ran Awake, so other
    /// components that reach this class through GameplayController.Instance expect one controller
    /// per scene. All lists below are shared, without locking, between normal calls, coroutines and
    /// animation callbacks, which Unity runs on its main thread in frame order.
    /// </summary>
    public class GameplayController : MonoBehaviour
    {
        private static GameplayController instance;
        /// <summary>
        /// Layout read by LoadLevel from XML. Right after LoadLevel its CardsStates list is
        /// index-aligned with CardsOnThePlayingField, and both LoadLevel and
        /// MoveCardsToStartPosition pair the two lists by index, so field cards must not be added,
        /// removed or reordered before the deal has been set up.
        /// </summary>
        [Space, Header("Buffer Values"), SerializeField]
        private GameplayLevel level;
        /// <summary>
        /// Registry of the card objects created through CreateCard or rebuilt by
        /// RemoveCardsStateFromBuffer. CreateCard appends in creation order, so after LoadLevel the
        /// list holds deck cards first, then field cards, then wild-slot cards, and the value
        /// hand-out loop in LoadLevel walks it in exactly that order.
        /// </summary>
        [SerializeField]
        private List<GameplayCard> cards;
        /// <summary>
        /// Draw pile. The last element is the top card: AddLastCardInDeckToCollection takes
        /// CardsInDeck[Count - 1], and Update writes Count into the counter text every frame.
        /// </summary>
        [SerializeField]
        private List<GameplayCard> cardsInDeck;
        /// <summary>
        /// Cards still laid out on the field. An empty list is the win condition in
        /// CheckLevelToComplete, and HasStep, the shuffle, the random removal and the Select,
        /// Deselect and force-click helpers all scan it.
        /// </summary>
        [SerializeField]
        private List<GameplayCard> cardsOnThePlayingField;
        /// <summary>
        /// Collection pile in play order. Its last element is the card to follow, copied into
        /// CurrentCardSuit and CurrentCardValue; RemoveCardsStateFromBuffer reads that element, so
        /// a restored snapshot must contain at least one pile card.
        /// </summary>
        [SerializeField]
        private List<GameplayCard> cardsInCollection;
        /// <summary>
        /// Wild cards held in slots beside the pile. AddCardToCollection parks a new wild card here
        /// only while fewer than 4 are held; slot i sits at CollectedWildCardPosition plus 48 units
        /// on x and -0.2 on z per index, and each card's Layer equals its slot index.
        /// </summary>
        [SerializeField]
        private List<GameplayCard> cardsInWildDeck;
        /// <summary>
        /// Live card effects grouped by effect type. CreateCard and RemoveCardsStateFromBuffer
        /// register each card's Effect here; the stamp, chain and counter logic in
        /// AddCardToCollection and DestroyCard reads these lists and drops a key once its list has
        /// become empty.
        /// </summary>
        [Space, SerializeField]
        private Dictionary<CardEffects, List<GameplayCardEffect>> effects = new Dictionary<CardEffects, List<GameplayCardEffect>>();
        /// <summary>
        /// Suit and value of the card the next move must follow. CardValues.Joker stands for no
        /// card to follow: CanBeCollected then accepts any card and AddLastCardInDeckToCollection
        /// skips its Drag pass; RemoveLastCardInCollection sets Joker with Diamonds when the pile
        /// empties.
        /// </summary>
        [Space, SerializeField]
        private CardSuits currentCardSuit;
        [SerializeField]
        private CardValues currentCardValue;
        /// <summary>
        /// Jacks, queens and kings taken from the field; no other values are added. Once a jack, a
        /// queen and a king are all present and a KingStamp exists, one stamp is cleared and one of
        /// each value is removed from this list, so surplus faces carry over to the next stamp.
        /// </summary>
        [Space, SerializeField]
        private List<CardValues> cardValuesCollected = new List<CardValues>();
        /// <summary>
        /// Start of the one-step undo snapshot, filled by AddCardsStateToBuffer and consumed by
        /// RemoveCardsStateFromBuffer. Each new snapshot clears the previous one, so only the most
        /// recently buffered action can be undone.
        /// </summary>
        [HideInInspector]
        private List<CardValues> bufferCardValuesCollected = new List<CardValues>();
        [HideInInspector]
        private List<GameplayCardState> bufferCardsInDeck = new List<GameplayCardState>();
        [HideInInspector]
        private List<GameplayCardState> bufferCardsOnThePlayingField = new List<GameplayCardState>();
        [HideInInspector]
        private List<GameplayCardState> bufferCardsInCollection = new List<GameplayCardState>();
        [HideInInspector]
        private List<GameplayCardState> bufferCardsInWildDeck = new List<GameplayCardState>();
        [HideInInspector]
        private List<GameplayCardState> bufferCollectedWildCards = new List<GameplayCardState>();
        /// <summary>
        /// The profile's per-level count of collected wild cards at snapshot time.
        /// RemoveCardsStateFromBuffer writes it back, and LoadLevel reads that count to decide how
        /// many of the level's wild cards stay wild.
        /// </summary>
        [HideInInspector]
        private int bufferCollectedWildCardsInLevelsCount;
        [Space, SerializeField]
        private List<Currency> bufferCurrencies;
        /// <summary>
        /// Combo value before the latest change. AddCardToCollection writes it before every
        /// increment or reset, AddCardsStateToBuffer overwrites it with the current combo, and
        /// RemoveCardsStateFromBuffer restores ComboCollected from it.
        /// </summary>
        [SerializeField]
        private int bufferComboCollected;
        /// <summary>
        /// Set by LoadLevel and CompleteLevel; the difference is shown in the finish window as
        /// zero-padded hours, minutes and seconds.
        /// </summary>
        [Space, Header("Dynamic Values"), SerializeField]
        private DateTime startTime;
        [SerializeField]
        private DateTime endTime;
        /// <summary>
        /// Amounts earned in this level. LoadLevel appends Coins before any resource and
        /// CompleteLevel reads Currencies[0] as coins, so the list is expected to start empty;
        /// ResetCurrencyQuantityText pairs entry i with CurrencyPanels[i], so the two lists must
        /// keep the same order.
        /// </summary>
        [Space, SerializeField]
        private List<Currency> currencies;
        /// <summary>
        /// Current streak of cards taken from the field or the wild slots in a row. Change it
        /// through the ComboCollected property, whose setter drives the combo UI, events, trophies
        /// and KingChain counters.
        /// </summary>
        [Space, SerializeField]
        private int comboCollected;
        /// <summary>
        /// Highest combo of the level. CompleteLevel and ResetComboMultiplier turn it into the coin
        /// multiplier 1 + (max - minimalComboSize) / 10.
        /// </summary>
        [SerializeField]
        private int maxComboCollected;
        [SerializeField]
        private GameObject comboObject;
        /// <summary>
        /// Latched true by ConvertCardsInDeckToCurrency, so the end-of-level sequence starts once
        /// even though CheckLevelToComplete can be reached from several animation callbacks after
        /// the field empties.
        /// </summary>
        [Space, SerializeField]
        private bool isLevelComplete;
        [Space, SerializeField]
        private bool addingCardsAvailable;
        [Space, Header("Static Values"), SerializeField]
        private GameObject cardsParentObject;
        [SerializeField]
        private GameObject cardPrefab;
        [Space, SerializeField]
        private TMP_Text levelText;
        [Space, SerializeField]
        private TMP_Text cardsCounterText;
        [Space, SerializeField]
        private MultipleButtonState removeLastActionButtonState;
        /// <summary>
        /// Total span of the deck stack; LoadLevel divides it by the level's deck card count to get
        /// the step between stacked deck cards.
        /// </summary>
        [Space, SerializeField]
        private Vector3 deckSize;
        [SerializeField]
        private Vector3 deckCardPosition;
        /// <summary>
        /// Base of the collection pile. Each collected card is placed 0.2 further along negative z
        /// than the one before it, so later cards draw in front of earlier ones.
        /// </summary>
        [SerializeField]
        private Vector3 collectedCardPosition;
        [SerializeField]
        private Vector3 wildDeckSize;
        [SerializeField]
        private Vector3 collectedWildCardPosition;
        /// <summary>
        /// Combo at which the combo display and finish-combo button appear; it is also the zero
        /// point of the combo fill bar and of the coin multiplier.
        /// </summary>
        [Space, SerializeField]
        private int minimalComboSize;
        [SerializeField]
        private Image comboFilledImage;
        [Space, SerializeField]
        private TMP_Text comboMultiplierText;
        [Space, SerializeField]
        private GameObject finishComboButtonObject;
        [SerializeField]
        private GameObject completeLevelButtonObject;
        [Space, SerializeField]
        private GameObject cardsCountBlockerObject;
        [Space, SerializeField]
        private GameObject uiBlockerObject;
        [SerializeField]
        private GameObject uiEffectsBlockerObject;
        /// <summary>
        /// Skills whose cooldowns are lowered by DecreaseSkillsCooldownTimes after each card taken
        /// from the field or a wild slot. The first skill with Id 2 is the one whose cooldown
        /// DisableDestroyEffect resets.
        /// </summary>
        [Space, Header("Skills"), SerializeField]
        private List<GameplaySkill> skills;
        /// <summary>
        /// Backing value for DestroyEffectAvailable; change it through the property so the
        /// indicator object and the cursor follow the flag.
        /// </summary>
        [Space, SerializeField]
        private bool destroyEffectAvailable;
        [Space, SerializeField]
        private GameObject destroyEffectObject;
        [SerializeField]
        private Texture2D destroyEffectCursorSprite;
        /// <summary>
        /// Named hooks. InvokeGameplayEvent, AddActionToGameplayEvent and
        /// RemoveActionFromGameplayEvent match on Name and act on the first match only.
        /// </summary>
        [Space, Header("Gameplay Events"), SerializeField]
        private List<GameplayEvent> gameplayEvents;
        /// <summary>
        /// On-screen currency counters. Index 0 is used as the coin panel by
        /// ConvertCardsInDeckToCurrency and as the fallback of GetCurrencyPanelWithType; LoadLevel
        /// assigns resource types to indices 1 and up.
        /// </summary>
        [Space, Header("Curencies"), SerializeField]
        private List<CurrencyPanel> currencyPanels;
        /// <summary>
        /// Pool of flying currency icons. An inactive object counts as free, and
        /// GetAvailableMovingObject hands out the first free one in list order.
        /// </summary>
        [Space, SerializeField]
        private List<CurrencyMovingObject> currencyMovingObjects;
        [Space, SerializeField]
        private MovingObject endComboMovingObject;
        /// <summary>
        /// Level numbers after which NextLevel opens the map rather than another level; they are
        /// compared with CurrentLevel after CompleteLevel has already advanced it.
        /// </summary>
        [Space, Header("Other"), SerializeField]
        private List<int> levelsRedirectToMap;
        /// <summary>
        /// Resource counters above the field. LoadLevel activates and positions only as many as
        /// there are distinct resource IDs in the level, centred within ResourcesPanelSize.x.
        /// </summary>
        [Space, Header("Resources Panels"), SerializeField]
        private List<GameObject> resourcesPanelsObjects;
        [Space, SerializeField]
        private Vector3 resourcesPanelSize;
        [Space, Header("Windows"), SerializeField]
        private GameObject pauseWindowObject;
        [SerializeField]
        private GameObject finishWindowObject;
        /// <summary>
        /// Highlight frames for the card-back and suit-style choices, indexed by the profile's
        /// 1-based selections minus one.
        /// </summary>
        [Space, Header("Pause Window"), SerializeField]
        private List<GameObject> shirtsBorderObjects;
        [SerializeField]
        private List<GameObject> suitsBorderObjects;
        [Space, SerializeField]
        private Slider musicSlider;
        [SerializeField]
        private Slider soundSlider;
        [SerializeField]
        private Toggle fullscreenToggle;
        [SerializeField]
        private Toggle cursorToggle;
        /// <summary>
        /// Shown one at a time by ShowStars; the list needs at least as many entries as the most
        /// stars CompleteLevel awards, which is 3.
        /// </summary>
        [Space, Header("Finish Window"), SerializeField]
        private List<GameObject> starsObjects;
        [Space, SerializeField]
        private TMP_Text headWindowText;
        [SerializeField]
        private TMP_Text timeText;
        [SerializeField]
        private TMP_Text earnedCurrencyText;
        [SerializeField]
        private TMP_Text allAmountCurrencyText;
        [SerializeField]
        private TMP_Text maximumComboText;
        /// <summary>
        /// Finish-window resource counters. Entry i mirrors Currencies[i + 1], because
        /// Currencies[0] is coins and has its own text.
        /// </summary>
        [Space, SerializeField]
        private List<GameObject> resourcesPanelsObjectsFinishWindow;

        #region Getters / Setters
        public static GameplayController Instance { get => instance; set => instance = value; }
        public GameplayLevel Level { get => level; set => level = value; }
        public List<GameplayCard> Cards { get => cards; set => cards = value; }
        public List<GameplayCard> CardsInDeck { get => cardsInDeck; set => cardsInDeck = value; }
        public List<GameplayCard> CardsOnThePlayingField { get => cardsOnThePlayingField; set => cardsOnThePlayingField = value; }
        public List<GameplayCard> CardsInCollection { get => cardsInCollection; set => cardsInCollection = value; }
        public List<GameplayCard> CardsInWildDeck { get => cardsInWildDeck; set => cardsInWildDeck = value; }
        public Dictionary<CardEffects, List<GameplayCardEffect>> Effects { get => effects; set => effects = value; }
        public CardSuits CurrentCardSuit { get => currentCardSuit; set => currentCardSuit = value; }
        public CardValues CurrentCardValue { get => currentCardValue; set => currentCardValue = value; }
        public List<CardValues> CardValuesCollected { get => cardValuesCollected; set => cardValuesCollected = value; }
        public List<CardValues> BufferCardValuesCollected { get => bufferCardValuesCollected; set => bufferCardValuesCollected = value; }
        public List<GameplayCardState> BufferCardsInDeck { get => bufferCardsInDeck; set => bufferCardsInDeck = value; }
        public List<GameplayCardState> BufferCardsOnThePlayingField { get => bufferCardsOnThePlayingField; set => bufferCardsOnThePlayingField = value; }
        public List<GameplayCardState> BufferCardsInCollection { get => bufferCardsInCollection; set => bufferCardsInCollection = value; }
        public List<GameplayCardState> BufferCardsInWildDeck { get => bufferCardsInWildDeck; set => bufferCardsInWildDeck = value; }
        public List<GameplayCardState> BufferCollectedWildCards { get => bufferCollectedWildCards; set => bufferCollectedWildCards = value; }
        public int BufferCollectedWildCardsInLevelsCount { get => bufferCollectedWildCardsInLevelsCount; set => bufferCollectedWildCardsInLevelsCount = value; }
        public List<Currency> BufferCurrencies { get => bufferCurrencies; set => bufferCurrencies = value; }
        public int BufferComboCollected { get => bufferComboCollected; set => bufferComboCollected = value; }
        public DateTime StartTime { get => startTime; set => startTime = value; }
        public DateTime EndTime { get => endTime; set => endTime = value; }
        public List<Currency> Currencies { get => currencies; set => currencies = value; }
        /// <summary>
        /// Setting the combo runs its side effects in a fixed order: show or hide the combo UI when
        /// the value crosses minimalComboSize, award trophies, track the maximum, resize the fill
        /// bar and refresh the KingChain counters. The setter runs them even when the new value
        /// equals the old one.
        /// </summary>
        public int ComboCollected
        {
            get => comboCollected;
            set
            {
                comboCollected = value;

                if (comboCollected >= minimalComboSize)
                {
                    // The finish-combo button's active state marks a running combo, so this
                    // branch, its two trophies and the "Start Combo" event happen once per combo
                    // rather than on every further card.
                    if (!FinishComboButtonObject.activeInHierarchy)
                    {
                        ComboObject.SetActive(true);
                        FinishComboButtonObject.SetActive(true);

                        ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType6, 1);
                        ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType8, 1);

                        InvokeGameplayEvent("Start Combo");
                    }
                }
                else
                {
                    // Falling below the threshold only acts when a combo was running; a reset
                    // while no combo is shown skips the sound, the moving banner and the "End
                    // Combo" event.
                    if (FinishComboButtonObject.activeInHierarchy)
                    {
                        FinishComboButtonObject.SetActive(false);

                        AudioController.Instance.PlaySound(AudioKey.EndCombo);

                        EndComboMovingObject.gameObject.SetActive(true);
                        EndComboMovingObject.MoveTo(true);

                        InvokeGameplayEvent("End Combo");
                    }
                }

                // The trophy is granted when the value lands exactly on 15, so a streak counts it
                // once on its way up.
                if (ComboCollected == 15)
                {
                    ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType3, 1);
                }

                // The maximum only ever grows during a level; RemoveCardsStateFromBuffer restores
                // the combo but leaves the maximum as it is.
                if (ComboCollected > MaxComboCollected)
                {
                    MaxComboCollected = ComboCollected;
                }

                // The bar grows 0.05 per card above the threshold: with minimalComboSize 3 and a
                // combo of 10 it is 0.05 * 7 = 0.35, and it is full twenty cards past the
                // threshold. Below the threshold the product is negative, and Image.fillAmount
                // clamps it to 0.
                ComboFilledImage.fillAmount = 0.05f * (comboCollected - MiniMalComboSize);

                // Each KingChain card shows how many more combo cards it needs: with
                // EffectParameter 10 and a combo of 4 both faces read 6. AddCardToCollection and
                // DestroyCard remove the effect once the combo reaches its parameter.
                if (Effects.ContainsKey(CardEffects.KingChain))
                {
                    if (Effects[CardEffects.KingChain].Count > 0)
                    {
                        for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                        {
                            Effects[CardEffects.KingChain][i].CardEffectParameterBackText.text = (Effects[CardEffects.KingChain][i].EffectParameter - comboCollected).ToString();
                            Effects[CardEffects.KingChain][i].CardEffectParameterFrontText.text = (Effects[CardEffects.KingChain][i].EffectParameter - comboCollected).ToString();
                        }
                    }
                }
            }
        }
        public int MaxComboCollected { get => maxComboCollected; set => maxComboCollected = value; }
        public GameObject ComboObject { get => comboObject; set => comboObject = value; }
        public bool IsLevelComplete { get => isLevelComplete; set => isLevelComplete = value; }
        public bool AddingCardsAvailable { get => addingCardsAvailable; set => addingCardsAvailable = value; }
        public GameObject CardsParentObject { get => cardsParentObject; set => cardsParentObject = value; }
        public GameObject CardPrefab { get => cardPrefab; set => cardPrefab = value; }
        public TMP_Text LevelText { get => levelText; set => levelText = value; }
        public TMP_Text CardsCounterText { get => cardsCounterText; set => cardsCounterText = value; }
        public MultipleButtonState RemoveLastActionButtonState { get => removeLastActionButtonState; set => removeLastActionButtonState = value; }
        public Vector3 DeckSize { get => deckSize; set => deckSize = value; }
        public Vector3 DeckCardPosition { get => deckCardPosition; set => deckCardPosition = value; }
        public Vector3 CollectedCardPosition { get => collectedCardPosition; set => collectedCardPosition = value; }
        public Vector3 WildDeckSize { get => wildDeckSize; set => wildDeckSize = value; }
        public Vector3 CollectedWildCardPosition { get => collectedWildCardPosition; set => collectedWildCardPosition = value; }
        public int MiniMalComboSize { get => minimalComboSize; set => minimalComboSize = value; }
        public Image ComboFilledImage { get => comboFilledImage; set => comboFilledImage = value; }
        public TMP_Text ComboMultiplierText { get => comboMultiplierText; set => comboMultiplierText = value; }
        public GameObject FinishComboButtonObject { get => finishComboButtonObject; set => finishComboButtonObject = value; }
        public GameObject CompleteLevelButtonObject { get => completeLevelButtonObject; set => completeLevelButtonObject = value; }
        public GameObject CardsCountBlockerObject { get => cardsCountBlockerObject; set => cardsCountBlockerObject = value; }
        public GameObject UIBlockerObject { get => uiBlockerObject; set => uiBlockerObject = value; }
        public GameObject UIEffectsBlockerObject { get => uiEffectsBlockerObject; set => uiEffectsBlockerObject = value; }
        public List<GameplaySkill> Skills { get => skills; set => skills = value; }
        /// <summary>
        /// Entering or leaving destroy mode. The indicator object mirrors the flag, and the cursor
        /// switches to the destroy texture or back to the profile's cursor choice.
        /// </summary>
        public bool DestroyEffectAvailable
        {
            get => destroyEffectAvailable;
            set
            {
                destroyEffectAvailable = value;
                DestroyEffectObject.SetActive(destroyEffectAvailable);

                // Restoring follows the same rule as CursorToggleValueChange: the "Cursor" texture
                // from Resources when the profile enables a custom cursor, otherwise the system
                // cursor.
                if (!value)
                {
                    if (ProfilesController.Instance.CurrentProfile.IsCursorEnable)
                    {
                        Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.ForceSoftware);
                    }
                    else
                    {
                        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                    }
                }
                else
                {
                    Cursor.SetCursor(DestroyEffectCursorSprite, Vector2.zero, CursorMode.ForceSoftware);
                }
            }
        }
        public GameObject DestroyEffectObject { get => destroyEffectObject; set => destroyEffectObject = value; }
        public Texture2D DestroyEffectCursorSprite { get => destroyEffectCursorSprite; set => destroyEffectCursorSprite = value; }
        public List<GameplayEvent> GameplayEvents { get => gameplayEvents; set => gameplayEvents = value; }
        public List<CurrencyPanel> CurrencyPanels { get => currencyPanels; set => currencyPanels = value; }
        public List<CurrencyMovingObject> CurrencyMovingObjects { get => currencyMovingObjects; set => currencyMovingObjects = value; }
        public MovingObject EndComboMovingObject { get => endComboMovingObject; set => endComboMovingObject = value; }
        public List<int> LevelsRedirectToMap { get => levelsRedirectToMap; set => levelsRedirectToMap = value; }
        public List<GameObject> ResourcesPanelsObjects { get => resourcesPanelsObjects; set => resourcesPanelsObjects = value; }
        public Vector3 ResourcesPanelSize { get => resourcesPanelSize; set => resourcesPanelSize = value; }
        public GameObject PauseWindowObject { get => pauseWindowObject; set => pauseWindowObject = value; }
        public GameObject FinishWindowObject { get => finishWindowObject; set => finishWindowObject = value; }
        public List<GameObject> ShirtsBorderObjects { get => shirtsBorderObjects; set => shirtsBorderObjects = value; }
        public List<GameObject> SuitsBorderObjects { get => suitsBorderObjects; set => suitsBorderObjects = value; }
        public Slider MusicSlider { get => musicSlider; set => musicSlider = value; }
        public Slider SoundSlider { get => soundSlider; set => soundSlider = value; }
        public Toggle FullscreenToggle { get => fullscreenToggle; set => fullscreenToggle = value; }
        public Toggle CursorToggle { get => cursorToggle; set => cursorToggle = value; }
        public List<GameObject> StarsObjects { get => starsObjects; set => starsObjects = value; }
        public TMP_Text HeadWindowText { get => headWindowText; set => headWindowText = value; }
        public TMP_Text TimeText { get => timeText; set => timeText = value; }
        public TMP_Text EarnedCurrencyText { get => earnedCurrencyText; set => earnedCurrencyText = value; }
        public TMP_Text AllAmountCurrencyText { get => allAmountCurrencyText; set => allAmountCurrencyText = value; }
        public TMP_Text MaximumComboText { get => maximumComboText; set => maximumComboText = value; }
        public List<GameObject> ResourcesPanelsObjectsFinishWindow { get => resourcesPanelsObjectsFinishWindow; set => resourcesPanelsObjectsFinishWindow = value; }
        #endregion

        #region Main Methods
        /// <summary>
        /// Instance is published before Initialize, so anything Initialize triggers can already
        /// reach this controller. The level itself is built later by a separate LoadLevel call.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            Initialize();
        }
        /// <summary>
        /// Polled every frame: the deck counter and the fullscreen toggle mirror the current state,
        /// and a right click while destroy mode is on cancels it, unless a tutorial is running,
        /// through DisableDestroyEffect(true), which also resets the cooldown of the skill with Id
        /// 2.
        /// </summary>
        private void Update()
        {
            CardsCounterText.text = CardsInDeck.Count.ToString();
            FullscreenToggle.isOn = Screen.fullScreen;

            if (DestroyEffectAvailable)
            {
                if (Input.GetMouseButtonDown(1))
                {
                    if (!TutorialController.Instance.TutorialIsActive())
                    {
                        DisableDestroyEffect(true);
                    }
                }
            }
        }
        #endregion

        #region Levels / Gameplay Methods
        /// <summary>
        /// Prepares per-scene helpers: hides the card-count blocker, initializes each gameplay
        /// event and the dialogs, and writes the level title by substituting the profile's current
        /// level for "%s" in the localized "level_window_name" text.
        /// </summary>
        public void Initialize()
        {
            CardsCountBlockerObject.SetActive(false);

            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                GameplayEvents[i].Initialize();
            }

            DialogsController.Instance.Initialize();

            LevelText.text = Localizator.GetRegexText("level_window_name", " %s", " " + ProfilesController.Instance.CurrentProfile.CurrentLevel.ToString());
        }
        /// <summary>
        /// Builds the level in stages: read the layout, spawn deck, field and wild-slot cards, hand
        /// out suits and values, place resource drops, shuffle the KingStamp order, clear the undo
        /// buffers, then start the tutorial, the dealing coroutine and, when the level lists any,
        /// the temporary-effect coroutine. The creation order here fixes the order of Cards, which
        /// the hand-out relies on.
        /// </summary>
        public void LoadLevel()
        {
            // Load Level Xml

            if (File.Exists(Application.dataPath + "/Resources/Levels/" + ProfilesController.Instance.CurrentProfile.CurrentLevel.ToString() + ".xml"))
            {
                // A level XML file under the project's Resources folder on disk takes precedence
                // over the built-in asset, so an edited file is read directly when it exists.
                using (FileStream tempStream = new FileStream(Application.dataPath + "/Resources/Levels/" + ProfilesController.Instance.CurrentProfile.CurrentLevel.ToString() + ".xml", FileMode.Open, FileAccess.Read))
                {
                    Level = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(tempStream);
                }
            }
            else
            {
                // Fallback to the level asset in Resources; if no asset of that name exists,
                // Resources.Load returns null and the ToString call throws.
                Level = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(new StringReader(Resources.Load<TextAsset>("Levels/" + ProfilesController.Instance.CurrentProfile.CurrentLevel.ToString()).ToString()));
            }

            // Spawn Cards

            Vector3 tempCardOffset = DeckSize / Level.CardsInDeckCount;
            // The per-card deck offset just above spreads the stack evenly: a DeckSize of (0, 40,
            // 0) over 20 deck cards steps each card by (0, 2, 0). The total of deck and field
            // cards then decides how many 52-card sets feed the value hand-out.
            int tempCardsCountInUse = Level.CardsInDeckCount + Level.CardsStates.Count;
            // Ceiling division by 52: 24 deck cards plus 30 field cards make 54, which needs 2
            // sets, while exactly 52 needs 1.
            int tempCardsSets = tempCardsCountInUse % 52 == 0 ? tempCardsCountInUse / 52 : (tempCardsCountInUse / 52) + 1;
            System.Random tempRandom = new System.Random();
            // Maps each suit to the values already fixed by static field cards, so the hand-out
            // below leaves those suit-value pairs out of every set.
            Dictionary<CardSuits, List<CardValues>> tempExistingCardsForHandOut = new Dictionary<CardSuits, List<CardValues>>();
            List<GameplayCardState> tempMinimalLayerCardsStates = new List<GameplayCardState>();
            List<GameplayCard> tempMinimalLayerCards = new List<GameplayCard>();

            AddingCardsAvailable = true;

            int tempWildCardsCount = 0;
            int tempAvailableWildCardsCount = 0;
            int tempMinimalCardsLayer = 0;
            List<int> tempResourcesIDs = new List<int>();

            double resourcesOffset = 0;
            double resourcesStartPosition = 0;

            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                if (Level.CardsStates[i].IsWildCard)
                {
                    tempWildCardsCount++;
                }
            }

            // Wild card states beyond those the profile has already collected from this level keep
            // their wild flag: with 3 wild states and 1 collected, the first 2 wild states in file
            // order stay wild and the third becomes an ordinary card.
            tempAvailableWildCardsCount = tempWildCardsCount - ProfilesController.Instance.CurrentProfile.GetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentLevel);

            // Spawn

            for (int i = 0; i < Level.CardsInDeckCount; i++)
            {
                // Deck cards are created with their main elements turned 180 degrees about y and
                // as placeholder Clubs Aces; their real suit and value are written by the hand-out
                // loop further down.
                CardsInDeck.Add(CreateCard(DeckCardPosition + tempCardOffset * i, Quaternion.Euler(Vector3.up * 180), CardSuits.Clubs, CardValues.Ace, false, false, false, i, false, true, true, CardEffects.Blank, 0));
            }

            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                // Field cards spawn stacked just past the top of the deck and fly to their places
                // later in MoveCardsToStartPosition. Wild states start unturned, everything else
                // turned 180 degrees about y, and the last argument keeps the wild flag only while
                // tempAvailableWildCardsCount is positive.
                CardsOnThePlayingField.Add((CreateCard(Level.CardsStates[i], false, false, true, DeckCardPosition + tempCardOffset * CardsInDeck.Count, Level.CardsStates[i].IsWildCard ? Quaternion.Euler(new Vector3(0, 0, 0)) : Quaternion.Euler(Vector3.up * 180), tempAvailableWildCardsCount > 0 ? Level.CardsStates[i].IsWildCard : false)));

                // Counted down for every wild state, whether or not it kept its flag, so only the
                // first available ones in file order stay wild.
                if (Level.CardsStates[i].IsWildCard)
                {
                    tempAvailableWildCardsCount--;
                }

                // Only static cards are recorded: their suit and value come fixed from the level,
                // and the hand-out must not produce duplicates of them.
                if (CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].IsStatic)
                {
                    if (!tempExistingCardsForHandOut.ContainsKey(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit))
                    {
                        tempExistingCardsForHandOut.Add(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit, new List<CardValues>() { CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Value });
                    }
                    else
                    {
                        tempExistingCardsForHandOut[CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit].Add(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Value);
                    }
                }
            }

            // Wild Cards Hand Out

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                // Rebuilds the wild slots from the profile's collected wild cards.
                // CardsInWildDeck.Count is read before the Add, so card i lands at slot i, 48
                // units apart on x and 0.2 apart on z, with Layer i.
                GameplayCard tempCard = CreateCard(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i], true, false, true, CollectedWildCardPosition + new Vector3(48 * CardsInWildDeck.Count, 0, -0.2f * CardsInWildDeck.Count), Quaternion.Euler(new Vector3(0, 0, 0)), true);

                tempCard.Layer = CardsInWildDeck.Count;
                CardsInWildDeck.Add(tempCard);
            }

            // Resources are placed only on cards of the lowest layer. Index i matches between
            // Level.CardsStates and CardsOnThePlayingField because the field cards were added in
            // the same order above.
            tempMinimalCardsLayer = GetMinimalCardsLayer();

            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                if (Level.CardsStates[i].Layer == tempMinimalCardsLayer)
                {
                    tempMinimalLayerCardsStates.Add(Level.CardsStates[i]);
                    tempMinimalLayerCards.Add(CardsOnThePlayingField[i]);
                }
            }

            // One pass per 52-card set. k is declared with i and never reset, so each set
            // continues down Cards where the previous one stopped, and cards left over when a
            // set's values run out are filled by the next set.
            for (int i = 0, k = 0; i < tempCardsSets; i++)
            {
                List<GameplayCardState> tempAllCardStates = new List<GameplayCardState>();

                // Builds a full set of suit indices 0 to 3 times Ace to King, omitting any
                // suit-value pair that a static field card already holds.
                for (int j = 0; j < 4; j++)
                {
                    for (int l = (int)CardValues.Ace; l <= (int)CardValues.King; l++)
                    {
                        // Both branches add the same blank state; the first only filters out
                        // values taken by a static card of that suit, the second covers suits with
                        // no static card at all.
                        if (tempExistingCardsForHandOut.ContainsKey((CardSuits)j))
                        {
                            if (!tempExistingCardsForHandOut[(CardSuits)j].Contains((CardValues)l))
                            {
                                tempAllCardStates.Add(new GameplayCardState(Vector3.zero, Quaternion.Euler(Vector3.zero), Quaternion.Euler(Vector3.zero), (CardSuits)j, (CardValues)l, false, false, false, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                            }
                        }
                        else
                        {
                            tempAllCardStates.Add(new GameplayCardState(Vector3.zero, Quaternion.Euler(Vector3.zero), Quaternion.Euler(Vector3.zero), (CardSuits)j, (CardValues)l, false, false, false, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                        }
                    }
                }

                // Shuffles by taking the first element and reinserting it at a random index, once
                // per element. Random.Next(Count) is drawn after the removal, so the index ranges
                // over the shortened list and can put the element back at the front.
                for (int j = 0; j < tempAllCardStates.Count; j++)
                {
                    GameplayCardState tempCardState = tempAllCardStates[0];

                    tempAllCardStates.RemoveAt(0);
                    tempAllCardStates.Insert(tempRandom.Next(tempAllCardStates.Count), tempCardState);
                }

                // Values are assigned in Cards order, so the deck cards, created first, draw from
                // the first set. j only advances when a card actually takes a value; static cards
                // and wild cards that keep their own value just reload their appearance and
                // consume nothing.
                for (int j = 0; j < tempAllCardStates.Count && k < Cards.Count; k++)
                {
                    if (!Cards[k].IsStatic)
                    {
                        // A wild card is still given a suit and value from the set when its value
                        // compares above Joker and it is not one of the wild-slot cards.
                        if (!Cards[k].IsWildCard || (Cards[k].IsWildCard && Cards[k].Value > CardValues.Joker && !CardsInWildDeck.Contains(Cards[k])))
                        {
                            Cards[k].Suit = tempAllCardStates[j].Suit;
                            Cards[k].Value = tempAllCardStates[j].Value;
                            j++;
                        }
                        else
                        {
                            Cards[k].LoadAppearance();
                        }
                    }
                    else
                    {
                        Cards[k].LoadAppearance();
                    }
                }
            }
            // Coins go in before any resource, so Currencies[0] is the coin entry that
            // CompleteLevel and the finish window read.
            Currencies.Add(new Currency(CurrencyTypes.Coins, 0));

            // Collects distinct resource IDs in first-seen order; ResourcesIDInLevel may repeat an
            // ID for several drops of the same type, and each distinct ID gets one currency entry
            // and one panel.
            for (int i = 0; i < Level.ResourcesIDInLevel.Count; i++)
            {
                if (!tempResourcesIDs.Contains(Level.ResourcesIDInLevel[i]))
                {
                    tempResourcesIDs.Add(Level.ResourcesIDInLevel[i]);
                }
            }

            // Panels are spaced evenly across ResourcesPanelSize.x and the used ones are centred:
            // with a width of 300 and 4 panels the step is 100, and for 2 used panels the start is
            // -150 + 100 * (4 - 2) / 2 = -50, giving positions -50 and 50.
            resourcesOffset = ResourcesPanelSize.x / (ResourcesPanelsObjects.Count - 1);
            resourcesStartPosition = -1 * (ResourcesPanelSize.x / 2f) + resourcesOffset * (ResourcesPanelsObjects.Count - tempResourcesIDs.Count) / 2f;

            // j starts at 1 because CurrencyPanels[0] is the coin panel; currency entry i + 1,
            // panel j, field panel i and finish panel i all describe the same resource.
            for (int i = 0, j = 1; i < tempResourcesIDs.Count; i++, j++)
            {
                Currencies.Add(new Currency((CurrencyTypes)tempResourcesIDs[i], 0));

                CurrencyPanels[j].Type = (CurrencyTypes)tempResourcesIDs[i];
                ResourcesPanelsObjects[i].transform.localPosition = new Vector3((float)(resourcesStartPosition + i * resourcesOffset), 0, 0);
                ResourcesPanelsObjects[i].SetActive(true);

                ResourcesPanelsObjectsFinishWindow[i].GetComponent<CurrencyPanel>().Type = (CurrencyTypes)tempResourcesIDs[i];
                ResourcesPanelsObjectsFinishWindow[i].transform.localPosition = new Vector3((float)(resourcesStartPosition + i * resourcesOffset), 0, 0);
                ResourcesPanelsObjectsFinishWindow[i].gameObject.SetActive(true);
            }
            // Each resource drop picks a random lowest-layer card without replacement, so no card
            // carries two drops; the drop's quantity comes from ResourcesQuantityInLevel at the
            // same index. RandomRange's integer upper bound is exclusive.
            for (int i = 0; i < Level.ResourcesIDInLevel.Count; i++)
            {
                int tempIndex = UnityEngine.Random.RandomRange(0, tempMinimalLayerCardsStates.Count);
                // Takes the first free pooled icon; the pool needs one free object per drop, since
                // GetAvailableMovingObject returns null when none is left.
                CurrencyMovingObject tempCurrencyMovingObject = GetAvailableMovingObject();
                GameplayCardState tempCardState = tempMinimalLayerCardsStates[tempIndex];
                GameplayCard tempCard = tempMinimalLayerCards[tempIndex];
                CurrencyPanel tempCurrencyPanel = GetCurrencyPanelWithType((CurrencyTypes)Level.ResourcesIDInLevel[i]);

                tempMinimalLayerCardsStates.Remove(tempCardState);
                tempMinimalLayerCards.Remove(tempCard);
                tempCurrencyMovingObject.CurrentCurrency.Type = tempCurrencyPanel.Type;
                tempCurrencyMovingObject.CurrentCurrency.Quantity = Level.ResourcesQuantityInLevel[i];
                tempCurrencyMovingObject.transform.localPosition = tempCardState.Position;
                // The panel icon's world position is converted into the card parent's local space,
                // the same space as the icon's localPosition, and stored as the flight target used
                // when the card is collected.
                tempCurrencyMovingObject.BufferFinishPosition = CardsParentObject.transform.InverseTransformPoint(tempCurrencyPanel.CurrencyIconImage.transform.position);
                tempCurrencyMovingObject.Initialize(Resources.Load<Sprite>("Textures/Resources/" + tempCurrencyMovingObject.CurrentCurrency.Type.ToString() + " Icon"), "Gameplay", 2, Vector3.one, Vector2.one * 70);
                // Linking the icon to the card makes AddCardToCollection and DestroyCard fly it to
                // its panel and credit the currency on arrival.
                tempCard.CurrencyMovingObject = tempCurrencyMovingObject;
            }

            // Randomizes the order of the KingStamp effects with the same reinsertion shuffle;
            // that order decides which stamps cross off collected faces first and which stamp sits
            // at index 0 to be cleared next.
            if (Effects.ContainsKey(CardEffects.KingStamp))
            {
                for (int i = 0; i < Effects[CardEffects.KingStamp].Count; i++)
                {
                    GameplayCardEffect tempEffect = Effects[CardEffects.KingStamp][0];

                    Effects[CardEffects.KingStamp].RemoveAt(0);
                    Effects[CardEffects.KingStamp].Insert(tempRandom.Next(Effects[CardEffects.KingStamp].Count), tempEffect);
                }
            }

            StartTime = DateTime.Now;

            // RemoveCardsStateFromBuffer does nothing while these four lists are empty, so nothing
            // can be undone until the next AddCardsStateToBuffer.
            BufferCardsInDeck.Clear();
            BufferCardsOnThePlayingField.Clear();
            BufferCardsInCollection.Clear();
            BufferCardsInWildDeck.Clear();

            EnableTutorial();
            InvokeGameplayEvent("Level Loaded");
            // Dealing runs as a coroutine; the callback of its last card draws the first deck
            // card, unblocks the UI and initializes skills.
            StartCoroutine(MoveCardsToStartPosition());

            // The temporary-effect loop starts only when the level lists temporary effect IDs, and
            // it keeps running until CompleteLevel stops all coroutines.
            if (Level.TempEffectsIDInLevel.Count > 0)
            {
                StartCoroutine(CreatingTempEffect());
            }
        }
        /// <summary>
        /// Ends the level: stops every coroutine on this component, scores stars from what is left
        /// on the field, saves stars and currencies to the profile, advances the level, fills in
        /// the finish window and grants the world trophies, then shows the window.
        /// </summary>
        public void CompleteLevel()
        {
            StopAllCoroutines();

            InvokeGameplayEvent("Level Complete");

            EndTime = DateTime.Now;

            int tempStarsCount = 0;
            int tempAvailableCardsInPlayingField = 0;

            // Cards left on the field count against the score, except wild cards whose IsActive is
            // true.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    if (!CardsOnThePlayingField[i].IsActive)
                    {
                        tempAvailableCardsInPlayingField++;
                    }
                }
                else
                {
                    tempAvailableCardsInPlayingField++;
                }
            }

            // No cards left gives 3 stars, 1 gives 2, 2 gives 1, and 3 or more give 0, which also
            // selects the game-over sound instead of the level-complete sound.
            if (tempAvailableCardsInPlayingField > 0)
            {
                if (tempAvailableCardsInPlayingField > 1)
                {
                    if (tempAvailableCardsInPlayingField > 2)
                    {
                        tempStarsCount = 0;
                    }
                    else
                    {
                        tempStarsCount = 1;
                    }
                }
                else
                {
                    tempStarsCount = 2;
                }
            }
            else
            {
                tempStarsCount = 3;
            }

            if (tempStarsCount > 0)
            {
                AudioController.Instance.PlaySound(AudioKey.LevelComplete);
            }
            else
            {
                AudioController.Instance.PlaySound(AudioKey.Gameover);
            }

            // Stars are stored per level at index CurrentLevel - 1 and only raised by a better
            // result, never lowered by a replay.
            if (ProfilesController.Instance.CurrentProfile.StarsInLevels[ProfilesController.Instance.CurrentProfile.CurrentLevel - 1] < tempStarsCount)
            {
                ProfilesController.Instance.CurrentProfile.StarsInLevels[ProfilesController.Instance.CurrentProfile.CurrentLevel - 1] = tempStarsCount;
            }

            // IncreaseLevel runs before the finish texts are built, which is why the title below
            // shows CurrentLevel - 1, the level just played.
            ProfilesController.Instance.CurrentProfile.IncreaseLevel();

            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == CurrencyTypes.Coins)
                {
                    // Coins get the combo multiplier 1 + (MaxComboCollected - minimalComboSize) /
                    // 10: 40 coins with a best combo of 8 and a threshold of 3 become 40 * 1.5 =
                    // 60. A best combo below the threshold lowers the payout, and Convert.ToInt32
                    // rounds halves to the even integer.
                    Currencies[i].Quantity = Convert.ToInt32(Currencies[i].Quantity * (1 + (((float)MaxComboCollected - MiniMalComboSize) / 10)));
                }

                // Every currency, coins included, is added to the profile after the multiplier has
                // been applied.
                ProfilesController.Instance.CurrentProfile.AddCurrency(Currencies[i]);
            }

            StartCoroutine(ShowStars(tempStarsCount));

            HeadWindowText.text = Localizator.GetRegexText("level_window_name", " %s", " " + (ProfilesController.Instance.CurrentProfile.CurrentLevel - 1).ToString());
            // Zero-padded hours, minutes and seconds of the play time: 1 hour 5 minutes 7 seconds
            // shows as 01:05:07. TimeSpan.Hours leaves out whole days.
            TimeText.text =
            ((EndTime - StartTime).Hours > 9 ? (EndTime - StartTime).Hours.ToString() + ":" : "0" + (EndTime - StartTime).Hours.ToString() + ":") +
            ((EndTime - StartTime).Minutes > 9 ? (EndTime - StartTime).Minutes.ToString() + ":" : "0" + (EndTime - StartTime).Minutes.ToString() + ":") +
            ((EndTime - StartTime).Seconds > 9 ? (EndTime - StartTime).Seconds.ToString() : "0" + (EndTime - StartTime).Seconds.ToString());
            EarnedCurrencyText.text = Currencies[0].Quantity.ToString();
            AllAmountCurrencyText.text = ProfilesController.Instance.CurrentProfile.GetCurrency(CurrencyTypes.Coins).Quantity.ToString();
            MaximumComboText.text = MaxComboCollected.ToString();

            // Finish panel i - 1 shows Currencies[i]; coins at index 0 use EarnedCurrencyText
            // instead.
            for (int i = 1; i < Currencies.Count; i++)
            {
                ResourcesPanelsObjectsFinishWindow[i - 1].GetComponent<CurrencyPanel>().SetQuantityText(Currencies[i].Quantity.ToString());
            }

            int tempCompletedLevels = 0;
            int tempCompleteWorldsCount = 0;
            int tempThreeStarLevelsCount = 0;

            // Scans each full world of LevelInWorldCount levels, using integer division of
            // MaximumLevel. A world counts only when the profile has star entries for all its
            // levels and each of them has 3 stars.
            for (int i = 0; i < (Game.Instance.MaximumLevel / Game.Instance.LevelInWorldCount); i++)
            {
                tempCompletedLevels = 0;

                if (ProfilesController.Instance.CurrentProfile.StarsInLevels.Count >= Game.Instance.LevelInWorldCount * (i + 1))
                {
                    for (int j = 0; j < Game.Instance.LevelInWorldCount; j++)
                    {
                        if (ProfilesController.Instance.CurrentProfile.StarsInLevels[i * Game.Instance.LevelInWorldCount + j] == 3)
                        {
                            tempCompletedLevels++;
                            tempThreeStarLevelsCount++;
                        }
                    }
                }

                // TrophiesType4 is raised once for each fully 3-starred world found in this scan,
                // and TrophiesType10 when the third such world is reached.
                if (tempCompletedLevels == Game.Instance.LevelInWorldCount)
                {
                    ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType4, 1);
                    tempCompleteWorldsCount++;

                    if (tempCompleteWorldsCount == 3)
                    {
                        ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType10, 1);
                    }
                }
            }

            // tempThreeStarLevelsCount sums 3-star levels over the scanned worlds, so this matches
            // only when every level in every full world has 3 stars and the worlds cover
            // MaximumLevel.
            if (tempThreeStarLevelsCount == Game.Instance.MaximumLevel)
            {
                ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType12, 1);
            }

            FinishWindowObject.SetActive(true);
        }
        /// <summary>
        /// Shows the tutorial page named by the loaded level, so Level must already have been read
        /// by LoadLevel.
        /// </summary>
        public void EnableTutorial()
        {
            TutorialController.Instance.EnablePage(Level.TutorialPageInLevel);
        }
        /// <summary>
        /// Instantiates a card under CardsParentObject at local scale 1 with z forced to 0,
        /// initializes it, and registers it in Cards and, when it carries an effect, in Effects.
        /// The remaining caller-chosen flags are set after Initialize.
        /// </summary>
        public GameplayCard CreateCard(Vector3 position, Quaternion rotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, bool isPlayable, bool isInDeck, bool applyForMainElementsObject, CardEffects effect, int effectParameter ,CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0)
        {
            GameObject tempCardObject = Instantiate(CardPrefab);
            GameplayCard tempCard = tempCardObject.GetComponent<GameplayCard>();

            tempCardObject.transform.SetParent(CardsParentObject.transform);
            tempCardObject.transform.localScale = Vector3.one;
            tempCardObject.transform.localPosition = new Vector3(position.x, position.y, 0);

            // applyForMainElementsObject puts the rotation on the inner MainElementsObject, which
            // is how LoadLevel turns deck cards 180 degrees about y while the root keeps its own
            // rotation for the deal.
            if (applyForMainElementsObject)
            {
                tempCard.MainElementsObject.transform.localRotation = rotation;
            }
            else
            {
                tempCardObject.transform.localRotation = rotation;
            }

            tempCard.Initialize(suit, value, isStatic, isWildCard, isActive, layer, effect, effectParameter, extraEffect, extraEffectParameter, 0, CardTempEffects.Blank);
            tempCard.IsPlayable = isPlayable;
            tempCard.IsInDeck = isInDeck;
            Cards.Add(tempCard);

            // Effects is keyed by effect type; the first card of a type creates its list, later
            // ones append.
            if (tempCard.Effect != null)
            {
                if (Effects.ContainsKey(tempCard.Effect.Effect))
                {
                    Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                }
                else
                {
                    Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                }
            }

            return tempCard;
        }
        /// <summary>
        /// Builds a card from a saved or level state but takes position, rotation and the wild flag
        /// from the arguments rather than from the state; unlike the other overload it keeps the z
        /// of overridePosion.
        /// </summary>
        public GameplayCard CreateCard(GameplayCardState cardState, bool isPlayable, bool isInDeck, bool applyForMainElementsObject, Vector3 overridePosion, Quaternion overrideRotation, bool overrideWildCardState)
        {
            GameObject tempCardObject = Instantiate(CardPrefab);

            tempCardObject.transform.SetParent(CardsParentObject.transform);
            tempCardObject.transform.localScale = Vector3.one;

            GameplayCard tempCard = tempCardObject.GetComponent<GameplayCard>();

            tempCard.Initialize(cardState.Suit, cardState.Value, cardState.IsStatic, overrideWildCardState, cardState.IsActive, cardState.Layer, cardState.Effect, cardState.EffectParameter, cardState.ExtraEffect, cardState.ExtraEffectParameter, 0, CardTempEffects.Blank);
            tempCard.IsPlayable = isPlayable;
            tempCard.IsInDeck = isInDeck;
            Cards.Add(tempCard);

            if (tempCard.Effect != null)
            {
                if (Effects.ContainsKey(tempCard.Effect.Effect))
                {
                    Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                }
                else
                {
                    Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                }
            }

            // Position and rotation are applied after Initialize and registration, so they
            // override anything Initialize set on the transform.
            tempCardObject.transform.localPosition = overridePosion;

            if (applyForMainElementsObject)
            {
                tempCard.MainElementsObject.transform.localRotation = overrideRotation;
            }
            else
            {
                tempCardObject.transform.localRotation = overrideRotation;
            }

            return tempCard;
        }
        /// <summary>
        /// Replaces the wild-slot cards with fresh ones built from the profile's
        /// CollectedWildCards, laid out by slot index exactly as LoadLevel does.
        /// </summary>
        public void ReloadWildCard()
        {
            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                Destroy(CardsInWildDeck[i].gameObject);
            }

            CardsInWildDeck.Clear();

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                GameplayCard tempCard = CreateCard(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i], true, false, true, CollectedWildCardPosition + new Vector3(48 * CardsInWildDeck.Count, 0, -0.2f * CardsInWildDeck.Count), Quaternion.Euler(new Vector3(0, 0, 0)), true);

                tempCard.Layer = CardsInWildDeck.Count;
                CardsInWildDeck.Add(tempCard);
            }
        }
        /// <summary>
        /// Handles a card the player takes, from the deck, the field or a wild slot. A wild card
        /// that fits into a free slot is parked there and the method returns; any other card goes
        /// onto the collection pile, updates combo, coins and effects unless it came from the deck,
        /// and then animates and checks for the end of the level.
        /// </summary>
        public void AddCardToCollection(GameplayCard card)
        {
            // The condition reduces to: the card is wild, fewer than 4 slots are filled and the
            // card is not already in a slot. A wild card played out of a slot therefore fails and
            // is collected normally below.
            if ((card.IsWildCard && CardsInWildDeck.Count < 4) && (!card.IsWildCard || (card.IsWildCard && CardsInWildDeck.Find(wildCard => card == wildCard) == null)))
            {
                // Snapshot first, so this pickup can be undone.
                AddCardsStateToBuffer();
                CardsInWildDeck.Add(card);

                if (CardsInDeck.Contains(card))
                {
                    CardsInDeck.Remove(card);
                }
                else if (CardsOnThePlayingField.Contains(card))
                {
                    CardsOnThePlayingField.Remove(card);
                }

                card.Layer = CardsInWildDeck.Count - 1;
                card.IsPlayable = true;
                card.IsInDeck = false;
                card.transform.localEulerAngles = Vector3.zero;
                // Flies the card to its new slot; when it carries a resource icon, the icon flies
                // to its panel and credits the currency, raises "Resource Collected" and rechecks
                // the level end on arrival.
                card.MoveForTime(CollectedWildCardPosition + new Vector3(48 * (CardsInWildDeck.Count - 1), 0, -0.2f * CardsInWildDeck.Count), Constants.CardMoveTime, true);
                card.Enable();

                if (card.CurrencyMovingObject != null)
                {
                    card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                    card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(card.CurrencyMovingObject.CurrentCurrency); InvokeGameplayEvent("Resource Collected"); CheckLevelToComplete(); });
                }

                // The profile keeps the wild card beyond this level and counts pickups per level,
                // the count LoadLevel uses to stop this card from being wild again when the level
                // is replayed.
                ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(new GameplayCardState(card));
                ProfilesController.Instance.CurrentProfile.IncreaseColledctedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentLevel);

                CheckLevelToComplete();
                InvokeGameplayEvent("Wild Card Collected");

                return;
            }

            // From here the card joins the pile. Its target z is computed after the Add, so the
            // nth collected card sits at -0.2 * n from CollectedCardPosition.
            CardsInCollection.Add(card);

            Vector3 tempFinishCardPosition = CollectedCardPosition + new Vector3(0, 0, -0.2f * CardsInCollection.Count);

            if (CardsInDeck.Contains(card))
            {
                CardsInDeck.Remove(card);
            }
            else if (CardsOnThePlayingField.Contains(card))
            {
                CardsOnThePlayingField.Remove(card);
            }

            // Cards not drawn from the deck, that is field and wild-slot cards, extend the combo,
            // earn 5 coins and advance the effect counters. A card drawn from the deck resets the
            // combo to 0 instead.
            if (!card.IsInDeck)
            {
                BufferComboCollected = ComboCollected;
                ComboCollected++;
                AddCurrency(CurrencyTypes.Coins, 5);

                // For the i-th jack, queen or king collected, KingStamp i hides image pair 0-1,
                // 2-3 or 4-5 respectively: after J, J, Q, stamps 0 and 1 hide their jack images
                // and stamp 0 its queen images.
                if (card.Value == CardValues.Jack || card.Value == CardValues.Queen || card.Value == CardValues.King)
                {
                    CardValuesCollected.Add(card.Value);

                    List<CardValues> tempJacksList = new List<CardValues>();
                    List<CardValues> tempQueensList = new List<CardValues>();
                    List<CardValues> tempKingsList = new List<CardValues>();

                    for (int i = 0; i < CardValuesCollected.Count; i++)
                    {
                        switch (CardValuesCollected[i])
                        {
                            case CardValues.Jack:
                                tempJacksList.Add(CardValuesCollected[i]);
                                break;
                            case CardValues.Queen:
                                tempQueensList.Add(CardValuesCollected[i]);
                                break;
                            case CardValues.King:
                                tempKingsList.Add(CardValuesCollected[i]);
                                break;
                        }
                    }

                    if (Effects.ContainsKey(CardEffects.KingStamp))
                    {
                        for (int i = 0; i < tempJacksList.Count; i++)
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(0, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(1, false);
                        }

                        for (int i = 0; i < tempQueensList.Count; i++)
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(2, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(3, false);
                        }

                        for (int i = 0; i < tempKingsList.Count; i++)
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(4, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(5, false);
                        }
                    }
                }

                // A full jack-queen-king set clears the first KingStamp in the shuffled order and
                // consumes one of each value; surplus faces stay for the next stamp.
                if (CardValuesCollected.Contains(CardValues.Jack) && CardValuesCollected.Contains(CardValues.Queen) && CardValuesCollected.Contains(CardValues.King))
                {
                    if (Effects.ContainsKey(CardEffects.KingStamp))
                    {
                        if (Effects[CardEffects.KingStamp].Count > 0)
                        {
                            Effects[CardEffects.KingStamp][0].CardOwner.RemoveEffect(null, true);

                            // The key is dropped only if RemoveEffect has taken the effect out of
                            // this list.
                            if (Effects[CardEffects.KingStamp].Count == 0)
                            {
                                Effects.Remove(CardEffects.KingStamp);
                            }

                            CardValuesCollected.Remove(CardValues.Jack);
                            CardValuesCollected.Remove(CardValues.Queen);
                            CardValuesCollected.Remove(CardValues.King);
                        }
                    }
                }

                // A red card counts down every RedStamp. Stamps reaching 0 are gathered first and
                // removed in a second loop, so the list is not changed while it is being iterated.
                if (card.Suit == CardSuits.Hearts || card.Suit == CardSuits.Diamonds)
                {
                    if (Effects.ContainsKey(CardEffects.RedStamp))
                    {
                        List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                        for (int i = 0; i < Effects[CardEffects.RedStamp].Count; i++)
                        {
                            Effects[CardEffects.RedStamp][i].DecreaseParameter();

                            if (Effects[CardEffects.RedStamp][i].CurrentEffectParameter == 0)
                            {
                                tempEffectsToRemove.Add(Effects[CardEffects.RedStamp][i]);
                            }
                        }

                        for (int i = 0; i < tempEffectsToRemove.Count; i++)
                        {
                            tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                        }

                        if (Effects[CardEffects.RedStamp].Count == 0)
                        {
                            Effects.Remove(CardEffects.RedStamp);
                        }
                    }
                }

                // The same countdown for black cards and BlackStamp effects.
                if (card.Suit == CardSuits.Clubs || card.Suit == CardSuits.Spades)
                {
                    if (Effects.ContainsKey(CardEffects.BlackStamp))
                    {
                        List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                        for (int i = 0; i < Effects[CardEffects.BlackStamp].Count; i++)
                        {
                            Effects[CardEffects.BlackStamp][i].DecreaseParameter();

                            if (Effects[CardEffects.BlackStamp][i].CurrentEffectParameter == 0)
                            {
                                tempEffectsToRemove.Add(Effects[CardEffects.BlackStamp][i]);
                            }
                        }

                        for (int i = 0; i < tempEffectsToRemove.Count; i++)
                        {
                            tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                        }

                        if (Effects[CardEffects.BlackStamp].Count == 0)
                        {
                            Effects.Remove(CardEffects.BlackStamp);
                        }
                    }
                }

                // KingChain effects are cleared once the combo, already incremented above, reaches
                // their parameter; gathering first again keeps the iterated list unchanged.
                if (Effects.ContainsKey(CardEffects.KingChain))
                {
                    List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                    for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                    {
                        if (ComboCollected >= Effects[CardEffects.KingChain][i].EffectParameter)
                        {
                            tempEffectsToRemove.Add(Effects[CardEffects.KingChain][i]);
                        }
                    }

                    for (int i = 0; i < tempEffectsToRemove.Count; i++)
                    {
                        tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                    }

                    if (Effects[CardEffects.KingChain].Count == 0)
                    {
                        Effects.Remove(CardEffects.KingChain);
                    }
                }

                // AddingCard and RemovingCard counters drop by one per collected card; this code
                // only decrements them and drops the key when the list is empty.
                if (Effects.ContainsKey(CardEffects.AddingCard))
                {
                    for (int i = 0; i < Effects[CardEffects.AddingCard].Count; i++)
                    {
                        Effects[CardEffects.AddingCard][i].DecreaseParameter();
                    }

                    if (Effects[CardEffects.AddingCard].Count == 0)
                    {
                        Effects.Remove(CardEffects.AddingCard);
                    }
                }

                if (Effects.ContainsKey(CardEffects.RemovingCard))
                {
                    for (int i = 0; i < Effects[CardEffects.RemovingCard].Count; i++)
                    {
                        Effects[CardEffects.RemovingCard][i].DecreaseParameter();
                    }

                    if (Effects[CardEffects.RemovingCard].Count == 0)
                    {
                        Effects.Remove(CardEffects.RemovingCard);
                    }
                }

                // Starts another cooldown pass, which lowers each skill's cooldown by one step,
                // one skill per frame.
                StopCoroutine("DecreaseSkillsCooldownTimes");
                StartCoroutine(DecreaseSkillsCooldownTimes());
            }
            else
            {
                BufferComboCollected = ComboCollected;
                ComboCollected = 0;
            }

            // The collected card becomes the card to follow and stops being clickable; its
            // rotation is reset so it lies straight on the pile.
            CurrentCardSuit = card.Suit;
            CurrentCardValue = card.Value;
            card.IsPlayable = false;
            card.transform.localEulerAngles = Vector3.zero;

            // A wild card played out of a slot leaves both the slot list and the profile, and the
            // remaining slot cards close the gap.
            if (card.IsWildCard && CardsInWildDeck.Contains(card))
            {
                CardsInWildDeck.Remove(card);
                ProfilesController.Instance.CurrentProfile.RemoveWildCardFromCollectedWildCards(new GameplayCardState(card));
                ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType7, 1);
                ReycastWildCardsPosition();
            }

            // With the field emptied this was the last card: HasStep and CheckLevelToComplete run
            // only after the card's flight ends, or, when the card carries a resource, after the
            // resource icon lands.
            if (CardsOnThePlayingField.Count <= 0)
            {
                if (card.CurrencyMovingObject != null)
                {
                    if (card.IsInDeck)
                    {
                        card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true);
                        card.Enable();
                        card.IsInDeck = false;
                    }
                    else
                    {
                        // Cards not from the deck first hop 75 units up, 25 left and 1 toward the
                        // camera in half the move time, then fly to the pile while the Rotate
                        // animation plays.
                        card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                        {
                            card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true);
                        });
                        card.PlayAnimation("Rotate");
                    }

                    card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                    card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(card.CurrencyMovingObject.CurrentCurrency); InvokeGameplayEvent("Resource Collected"); HasStep(); CheckLevelToComplete(); });

                    return;
                }

                if (card.IsInDeck)
                {
                    card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true, () =>
                    {
                        HasStep();
                        CheckLevelToComplete();
                    });
                    card.Enable();
                    card.IsInDeck = false;
                }
                else
                {
                    card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                    {
                        card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true, () =>
                        {
                            HasStep();
                            CheckLevelToComplete();
                        });
                    });
                    card.PlayAnimation("Rotate");
                }

                return;
            }

            // The field still has cards: the move check runs when a deck card arrives or when a
            // field card's hop ends, while CheckLevelToComplete below runs at once to update the
            // complete-level button.
            if (card.IsInDeck)
            {
                card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true, () =>
                {
                    HasStep();
                });
                card.Enable();
                card.IsInDeck = false;
            }
            else
            {
                card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                {
                    card.MoveForTime(tempFinishCardPosition, Constants.CardMoveTime, true);
                    HasStep();
                });
                card.PlayAnimation("Rotate");
            }

            // A linked resource icon still flies to its panel, and its arrival runs the level-end
            // check again.
            if (card.CurrencyMovingObject != null)
            {
                card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(card.CurrencyMovingObject.CurrentCurrency); InvokeGameplayEvent("Resource Collected"); CheckLevelToComplete(); });
            }

            CheckLevelToComplete();
            InvokeGameplayEvent("Card Collected");
        }
        /// <summary>
        /// Draws the top deck card onto the pile. Before that, unless there is no card to follow
        /// (Joker), it calls Drag on the active non-wild field cards that could have been taken
        /// instead.
        /// </summary>
        public void AddLastCardInDeckToCollection()
        {
            if (CardsInDeck.Count > 0)
            {
                if (CurrentCardValue != CardValues.Joker)
                {
                    List<GameplayCard> tempCollectableCards = new List<GameplayCard>();

                    for (int i = 0; i < CardsOnThePlayingField.Count; i++)
                    {
                        // Block, the stamps and KingChain never qualify; a RedBurning card
                        // qualifies only while the card to follow is a heart or diamond, and a
                        // BlackBurning card only while it is a club or spade. Cards without an
                        // effect qualify on the match alone.
                        if (CanBeCollected(CardsOnThePlayingField[i]) && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                        {
                            if ((CardsOnThePlayingField[i].Effect != null))
                            {
                                if ((CardsOnThePlayingField[i].Effect.Effect != CardEffects.Block && CardsOnThePlayingField[i].Effect.Effect != CardEffects.KingStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.RedStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.BlackStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.KingChain && (CardsOnThePlayingField[i].Effect.Effect != CardEffects.RedBurning || (CardsOnThePlayingField[i].Effect.Effect == CardEffects.RedBurning && (CurrentCardSuit == CardSuits.Hearts || CurrentCardSuit == CardSuits.Diamonds))) && (CardsOnThePlayingField[i].Effect.Effect != CardEffects.BlackBurning || (CardsOnThePlayingField[i].Effect.Effect == CardEffects.BlackBurning && (CurrentCardSuit == CardSuits.Clubs || CurrentCardSuit == CardSuits.Spades)))))
                                {
                                    tempCollectableCards.Add(CardsOnThePlayingField[i]);
                                }
                            }
                            else
                            {
                                tempCollectableCards.Add(CardsOnThePlayingField[i]);
                            }
                        }
                    }

                    for (int i = 0; i < tempCollectableCards.Count; i++)
                    {
                        tempCollectableCards[i].Drag();
                    }
                }

                // Goes through AddCardToCollection, whose deck branch resets the combo to 0.
                AddCardToCollection(CardsInDeck[CardsInDeck.Count - 1]);
            }
        }
        /// <summary>
        /// An empty field ends the level through ConvertCardsInDeckToCurrency. Otherwise the
        /// complete-level button appears when the deck is empty and no move is left, and hides
        /// while the deck still has cards; with an empty deck and a move still possible it keeps
        /// its state.
        /// </summary>
        public void CheckLevelToComplete()
        {
            if (CardsOnThePlayingField.Count <= 0)
            {
                StartCoroutine(ConvertCardsInDeckToCurrency());
            }
            else
            {
                if (CardsInDeck.Count <= 0)
                {
                    if (!HasStep())
                    {
                        CompleteLevelButtonObject.SetActive(true);
                    }
                }
                else
                {
                    CompleteLevelButtonObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// True when an active field card can follow the current card. A false result also raises
        /// "No Moves Available", so each call that finds no move raises the event again.
        /// </summary>
        public bool HasStep()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CanBeCollected(CardsOnThePlayingField[i]) && CardsOnThePlayingField[i].IsActive)
                {
                    return true;
                }
            }

            InvokeGameplayEvent("No Moves Available");

            return false;
        }
        /// <summary>
        /// A card can follow when its value is one above or below the current one, when an Ace
        /// meets a King in either direction, when it is wild, or when the current value is Joker.
        /// With a current 7, a 6 or an 8 qualifies. Whether the card is active is checked by the
        /// callers.
        /// </summary>
        public bool CanBeCollected(GameplayCard card)
        {
            if (((int)CurrentCardValue + 1 == (int)card.Value || (int)CurrentCardValue - 1 == (int)card.Value) || (CurrentCardValue == CardValues.Ace && card.Value == CardValues.King || CurrentCardValue == CardValues.King && card.Value == CardValues.Ace) || card.IsWildCard || CurrentCardValue == CardValues.Joker)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Removes every Block effect through its owner card. The loop ends only if each
        /// RemoveEffect call shrinks Effects[Block]; the key is removed afterwards in any case.
        /// </summary>
        public void UnlockAllBlockedCards()
        {
            while (Effects.ContainsKey(CardEffects.Block) && Effects[CardEffects.Block].Count > 0)
            {
                Effects[CardEffects.Block][0].CardOwner.RemoveEffect(null, true);
            }

            Effects.Remove(CardEffects.Block);
        }
        /// <summary>
        /// Takes the top card off the pile. The list changes at once, while the card to follow
        /// updates only after the 1.5-second disappearance animation; calling this with an empty
        /// pile throws.
        /// </summary>
        public IEnumerator RemoveLastCardInCollection()
        {
            CardsInCollection[CardsInCollection.Count - 1].PlayAnimation("Effective Disappearance Active");
            CardsInCollection.RemoveAt(CardsInCollection.Count - 1);

            // An emptied pile resets the card to follow to Joker of Diamonds, which lets any card
            // follow, and draws a new card from the deck.
            yield return new WaitForSeconds(1.5f);

            if (CardsInCollection.Count > 0)
            {
                CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
                CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
            }
            else
            {
                CurrentCardSuit = CardSuits.Diamonds;
                CurrentCardValue = CardValues.Joker;
                AddLastCardInDeckToCollection();
            }
        }
        /// <summary>
        /// Snaps the remaining wild cards to slots 0 to n - 1 without animation and renumbers their
        /// layers after a slot has been emptied.
        /// </summary>
        public void ReycastWildCardsPosition()
        {
            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                CardsInWildDeck[i].transform.localPosition = CollectedWildCardPosition + new Vector3(48 * i, 0, -0.2f * i);
                CardsInWildDeck[i].Layer = i;
            }
        }
        /// <summary>
        /// Initializes each skill; the dealing coroutine calls this when the last card lands.
        /// </summary>
        public void InitializeSkills()
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].Initialize();
            }
        }
        /// <summary>
        /// Spreads the cooldown update over frames, one skill per frame.
        /// </summary>
        public IEnumerator DecreaseSkillsCooldownTimes()
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].DecreaseCooldownTime();

                yield return null;
            }

            yield return null;
        }
        /// <summary>
        /// Changes the top card of the collection pile, after a snapshot for undo: it gets a value
        /// one above or below a random active field card, so that field card can follow it. The
        /// pile must not be empty.
        /// </summary>
        public void SetLastCardInDeckToAvailableCard()
        {
            AddCardsStateToBuffer();

            CardsInCollection[CardsInCollection.Count - 1].PlayAnimation("Effective Blink");
            CardsInCollection[CardsInCollection.Count - 1].Value = GetRandomAvailableCardValue();
            CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
            CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
        }
        /// <summary>
        /// Writes the integer value onto the top deck card, then re-reads the card to follow from
        /// the top of the collection pile.
        /// </summary>
        public void SetCardValueForLastCardInDeck(int value)
        {
            CardsInDeck[CardsInDeck.Count - 1].Value = (CardValues)value;
            CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
            CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
        }
        public void EnableDestroyEffect()
        {
            DestroyEffectAvailable = true;
        }
        /// <summary>
        /// Leaves destroy mode only when it is on, and then resets the cooldown of the first skill
        /// with Id 2.
        /// </summary>
        public void DisableDestroyEffect()
        {
            if (DestroyEffectAvailable)
            {
                DestroyEffectAvailable = false;

                for (int i = 0; i < Skills.Count; i++)
                {
                    if (Skills[i].Id == 2)
                    {
                        Skills[i].ResetCooldownTime();

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Leaves destroy mode unconditionally; resetSkill decides whether the skill with Id 2 also
        /// gets its cooldown reset. Update passes true for a right-click cancel, DestroyCard passes
        /// false after a card has been destroyed.
        /// </summary>
        public void DisableDestroyEffect(bool resetSkill)
        {
            DestroyEffectAvailable = false;

            if (resetSkill)
            {
                for (int i = 0; i < Skills.Count; i++)
                {
                    if (Skills[i].Id == 2)
                    {
                        Skills[i].ResetCooldownTime();

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Removes a field card outright: it leaves Cards and the field, earns 5 coins and advances
        /// the face, stamp, chain and counter effects as a collected card would, but the combo and
        /// the card to follow stay unchanged.
        /// </summary>
        public void DestroyCard(GameplayCard card)
        {
            Cards.Remove(card);
            CardsOnThePlayingField.Remove(card);

            AddCurrency(CurrencyTypes.Coins, 5);

            if (card.Value == CardValues.Jack || card.Value == CardValues.Queen || card.Value == CardValues.King)
            {
                CardValuesCollected.Add(card.Value);

                List<CardValues> tempJacksList = new List<CardValues>();
                List<CardValues> tempQueensList = new List<CardValues>();
                List<CardValues> tempKingsList = new List<CardValues>();

                for (int i = 0; i < CardValuesCollected.Count; i++)
                {
                    switch (CardValuesCollected[i])
                    {
                        case CardValues.Jack:
                            tempJacksList.Add(CardValuesCollected[i]);
                            break;
                        case CardValues.Queen:
                            tempQueensList.Add(CardValuesCollected[i]);
                            break;
                        case CardValues.King:
                            tempKingsList.Add(CardValuesCollected[i]);
                            break;
                    }
                }

                if (Effects.ContainsKey(CardEffects.KingStamp))
                {
                    for (int i = 0; i < tempJacksList.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(0, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(1, false);
                        }
                    }

                    for (int i = 0; i < tempQueensList.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(2, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(3, false);
                        }
                    }

                    for (int i = 0; i < tempKingsList.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(4, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(5, false);
                        }
                    }
                }
            }

            if (CardValuesCollected.Contains(CardValues.Jack) && CardValuesCollected.Contains(CardValues.Queen) && CardValuesCollected.Contains(CardValues.King))
            {
                if (Effects.ContainsKey(CardEffects.KingStamp))
                {
                    if (Effects[CardEffects.KingStamp].Count > 0)
                    {
                        Effects[CardEffects.KingStamp][0].CardOwner.RemoveEffect(null, true);

                        if (Effects[CardEffects.KingStamp].Count == 0)
                        {
                            Effects.Remove(CardEffects.KingStamp);
                        }

                        CardValuesCollected.Remove(CardValues.Jack);
                        CardValuesCollected.Remove(CardValues.Queen);
                        CardValuesCollected.Remove(CardValues.King);
                    }
                }
            }

            if (card.Suit == CardSuits.Hearts || card.Suit == CardSuits.Diamonds)
            {
                if (Effects.ContainsKey(CardEffects.RedStamp))
                {
                    List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                    for (int i = 0; i < Effects[CardEffects.RedStamp].Count; i++)
                    {
                        Effects[CardEffects.RedStamp][i].DecreaseParameter();

                        if (Effects[CardEffects.RedStamp][i].CurrentEffectParameter == 0)
                        {
                            tempEffectsToRemove.Add(Effects[CardEffects.RedStamp][i]);
                        }
                    }

                    for (int i = 0; i < tempEffectsToRemove.Count; i++)
                    {
                        tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                    }

                    if (Effects[CardEffects.RedStamp].Count == 0)
                    {
                        Effects.Remove(CardEffects.RedStamp);
                    }
                }
            }

            if (card.Suit == CardSuits.Clubs || card.Suit == CardSuits.Spades)
            {
                if (Effects.ContainsKey(CardEffects.BlackStamp))
                {
                    List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                    for (int i = 0; i < Effects[CardEffects.BlackStamp].Count; i++)
                    {
                        Effects[CardEffects.BlackStamp][i].DecreaseParameter();

                        if (Effects[CardEffects.BlackStamp][i].CurrentEffectParameter == 0)
                        {
                            tempEffectsToRemove.Add(Effects[CardEffects.BlackStamp][i]);
                        }
                    }

                    for (int i = 0; i < tempEffectsToRemove.Count; i++)
                    {
                        tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                    }

                    if (Effects[CardEffects.BlackStamp].Count == 0)
                    {
                        Effects.Remove(CardEffects.BlackStamp);
                    }
                }
            }

            if (Effects.ContainsKey(CardEffects.KingChain))
            {
                List<GameplayCardEffect> tempEffectsToRemove = new List<GameplayCardEffect>();

                for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                {
                    if (ComboCollected >= Effects[CardEffects.KingChain][i].EffectParameter)
                    {
                        tempEffectsToRemove.Add(Effects[CardEffects.KingChain][i]);
                    }
                }

                for (int i = 0; i < tempEffectsToRemove.Count; i++)
                {
                    tempEffectsToRemove[i].CardOwner.RemoveEffect(null, true);
                }

                if (Effects[CardEffects.KingChain].Count == 0)
                {
                    Effects.Remove(CardEffects.KingChain);
                }
            }

            if (Effects.ContainsKey(CardEffects.AddingCard))
            {
                for (int i = 0; i < Effects[CardEffects.AddingCard].Count; i++)
                {
                    Effects[CardEffects.AddingCard][i].DecreaseParameter();
                }

                if (Effects[CardEffects.AddingCard].Count == 0)
                {
                    Effects.Remove(CardEffects.AddingCard);
                }
            }

            if (Effects.ContainsKey(CardEffects.RemovingCard))
            {
                for (int i = 0; i < Effects[CardEffects.RemovingCard].Count; i++)
                {
                    Effects[CardEffects.RemovingCard][i].DecreaseParameter();
                }

                if (Effects[CardEffects.RemovingCard].Count == 0)
                {
                    Effects.Remove(CardEffects.RemovingCard);
                }
            }

            card.IsPlayable = false;

            AudioController.Instance.PlaySound(AudioKey.BowShooting);

            // The card waits 0.5 seconds, drops 700 units over 1 second and is destroyed on
            // arrival, when the level-end check runs.
            card.MoveForTimeWithDelay(card.transform.localPosition + Vector3.down * 700, 1, 0.5f, true, () => 
            {
                Destroy(card.gameObject);
                CheckLevelToComplete();
            });
            card.PlayAnimation("Destroy");

            if (card.CurrencyMovingObject != null)
            {
                card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(card.CurrencyMovingObject.CurrentCurrency); InvokeGameplayEvent("Resource Collected"); CheckLevelToComplete(); });
            }

            // Destroy mode ends here without a cooldown reset, since the destroy action was
            // carried out.
            DisableDestroyEffect(false);

            InvokeGameplayEvent("Destroy Card");

            // Hides the effects blocker if it is showing.
            if (UIEffectsBlockerObject.activeInHierarchy)
            {
                UIEffectsBlockerObject.SetActive(false);
            }
        }
        public void ShuffleAllCards()
        {
            StopCoroutine("ShuffleCards");
            StartCoroutine(ShuffleCards());
        }
        /// <summary>
        /// Redistributes the suits and values of the non-wild field cards and the deck cards among
        /// those same cards, keeping each suit-value pair together. Shown cards are disabled one
        /// per frame before the swap and enabled afterwards; the UI stays blocked throughout, and a
        /// snapshot is taken for undo.
        /// </summary>
        public IEnumerator ShuffleCards()
        {
            List<GameplayCard> tempActiveCards = GetAllActiveCardsOnThePlayingField();
            List<CardSuits> tempAllCardSuits = new List<CardSuits>();
            List<CardValues> tempAllCardValues = new List<CardValues>();
            System.Random tempRandom = new System.Random();

            int tempInsertIndex = 0;

            AddCardsStateToBuffer();

            UIBlockerObject.SetActive(true);

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                // Besides active playable cards, any non-wild field card whose main elements are
                // at 0 degrees about y, rather than the 180 degrees LoadLevel gives hidden cards,
                // is disabled during the swap.
                if (CardsOnThePlayingField[i].MainElementsObject.transform.localEulerAngles.y == 0 && !CardsOnThePlayingField[i].IsWildCard && !tempActiveCards.Contains(CardsOnThePlayingField[i]))
                {
                    tempActiveCards.Add(CardsOnThePlayingField[i]);
                }
            }

            for (int i = 0; i < tempActiveCards.Count; i++)
            {
                tempActiveCards[i].Disable();
                yield return null;
            }

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    tempAllCardSuits.Add(CardsOnThePlayingField[i].Suit);
                    tempAllCardValues.Add(CardsOnThePlayingField[i].Value);
                }
            }

            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                tempAllCardSuits.Add(CardsInDeck[i].Suit);
                tempAllCardValues.Add(CardsInDeck[i].Value);
            }

            // More than 2 pairs use the reinsertion shuffle; 2 pairs are swapped and a single pair
            // stays in place. With no field or deck cards the read of index 0 throws.
            if (tempAllCardSuits.Count > 2)
            {
                for (int i = 0; i < tempAllCardSuits.Count; i++)
                {
                    CardSuits tempSuit = tempAllCardSuits[0];
                    CardValues tempValue = tempAllCardValues[0];

                    tempAllCardSuits.RemoveAt(0);
                    tempAllCardValues.RemoveAt(0);

                    tempInsertIndex = tempRandom.Next(tempAllCardSuits.Count);

                    tempAllCardSuits.Insert(tempInsertIndex, tempSuit);
                    tempAllCardValues.Insert(tempInsertIndex, tempValue);
                }
            }
            else
            {
                CardSuits tempSuit = tempAllCardSuits[0];
                CardValues tempValue = tempAllCardValues[0];

                tempAllCardSuits.RemoveAt(0);
                tempAllCardValues.RemoveAt(0);

                tempAllCardSuits.Add(tempSuit);
                tempAllCardValues.Add(tempValue);
            }

            // The half-second pause lets the disable animations run before the values change.
            yield return new WaitForSeconds(0.5f);

            // Pairs are handed back in the order they were gathered, field first and then deck, so
            // each gathered pair is used exactly once.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].Suit = tempAllCardSuits[0];
                    CardsOnThePlayingField[i].Value = tempAllCardValues[0];

                    tempAllCardSuits.RemoveAt(0);
                    tempAllCardValues.RemoveAt(0);
                }

                yield return null;
            }

            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                CardsInDeck[i].Suit = tempAllCardSuits[0];
                CardsInDeck[i].Value = tempAllCardValues[0];

                tempAllCardSuits.RemoveAt(0);
                tempAllCardValues.RemoveAt(0);

                yield return null;
            }

            yield return new WaitForSeconds(0.15f);

            for (int i = 0; i < tempActiveCards.Count; i++)
            {
                tempActiveCards[i].Enable();
                yield return null;
            }

            ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType5, 1);

            UIBlockerObject.SetActive(false);

            yield return null;
        }
        /// <summary>
        /// Destroys count random non-wild field cards, or every non-wild field card when count
        /// exceeds that number; only the first case takes an undo snapshot. Each card's
        /// RemoveEffect runs first, and its callback unhooks the card from the cards lying on and
        /// under it, rechecks the cards below and then calls DestroyCard.
        /// </summary>
        public void RemoveRandomCards(int count)
        {
            List<GameplayCard> tempCards = new List<GameplayCard>();

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    tempCards.Add(CardsOnThePlayingField[i]);
                }
            }

            if (count <= tempCards.Count)
            {
                GameplayController.Instance.AddCardsStateToBuffer();

                for (int i = 0; i < count; i++)
                {
                    // Each pick is removed from tempCards, so no card is chosen twice.
                    GameplayCard tempCard = tempCards[UnityEngine.Random.Range(0, tempCards.Count)];

                    tempCards.Remove(tempCard);

                    tempCard.CardSelectionBorderObject.SetActive(false);
                    tempCard.CardExtraSelectionBorderObject.SetActive(false);

                    // Physics is switched off and the overlap links on both sides are cleared
                    // before DestroyCard, so the cards underneath recheck without the removed
                    // card.
                    tempCard.RemoveEffect(() => { tempCard.Rigibody.simulated = false; for (int j = 0; j < tempCard.TopLyingCards.Count; j++) { tempCard.TopLyingCards[j].BottomLyingCards.Remove(tempCard); } for (int j = 0; j < tempCard.BottomLyingCards.Count; j++) { tempCard.BottomLyingCards[j].TopLyingCards.Remove(tempCard); tempCard.BottomLyingCards[j].Check(true); } DestroyCard(tempCard); }, false);
                }
            }
            else
            {
                // Too few cards for the request: every non-wild field card is removed instead.
                List<GameplayCard> tempCardsList = new List<GameplayCard>();

                for (int i = 0; i < CardsOnThePlayingField.Count; i++)
                {
                    if (!CardsOnThePlayingField[i].IsWildCard)
                    {
                        tempCardsList.Add(CardsOnThePlayingField[i]);
                    }
                }

                for (int i = 0; i < tempCardsList.Count; i++)
                {
                    GameplayCard tempCard = tempCardsList[i];

                    tempCard.CardSelectionBorderObject.SetActive(false);
                    tempCard.CardExtraSelectionBorderObject.SetActive(false);

                    tempCard.RemoveEffect(() => { tempCard.Rigibody.simulated = false; for (int j = 0; j < tempCard.TopLyingCards.Count; j++) { tempCard.TopLyingCards[j].BottomLyingCards.Remove(tempCard); } for (int j = 0; j < tempCard.BottomLyingCards.Count; j++) { tempCard.BottomLyingCards[j].TopLyingCards.Remove(tempCard); tempCard.BottomLyingCards[j].Check(true); } DestroyCard(tempCard); }, false);
                }
            }
        }
        /// <summary>
        /// Active, playable, non-wild field cards: the pool used by the shuffle, the temporary
        /// effects and GetRandomAvailableCardValue.
        /// </summary>
        public List<GameplayCard> GetAllActiveCardsOnThePlayingField()
        {
            List<GameplayCard> tempAllActiveCards = new List<GameplayCard>();

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsActive && CardsOnThePlayingField[i].IsPlayable && !CardsOnThePlayingField[i].IsWildCard)
                {
                    tempAllActiveCards.Add(CardsOnThePlayingField[i]);
                }
            }

            return tempAllActiveCards;
        }
        /// <summary>
        /// Field cards whose IsActive is false, wild cards included.
        /// </summary>
        public List<GameplayCard> GetAllInactiveCardsOnThePlayingField()
        {
            List<GameplayCard> tempAllInactiveCards = new List<GameplayCard>();

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsActive)
                {
                    tempAllInactiveCards.Add(CardsOnThePlayingField[i]);
                }
            }

            return tempAllInactiveCards;
        }
        /// <summary>
        /// Field cards on exactly the given layer; RemoveCardsStateFromBuffer uses it with
        /// GetMinimalCardsLayer to place resource icons.
        /// </summary>
        public List<GameplayCard> GetAllCardsOnThePlayingFieldWithLayer(int layer)
        {
            List<GameplayCard> tempAllCards = new List<GameplayCard>();

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Layer == layer)
                {
                    tempAllCards.Add(CardsOnThePlayingField[i]);
                }
            }

            return tempAllCards;
        }
        /// <summary>
        /// Returns a value one above or below the given one at random, folding at the ends: a
        /// result of 0 or less becomes 2 and a result of 14 or more becomes 1, so 13 plus 1 comes
        /// back as 1.
        /// </summary>
        public CardValues GetAvailableCardValue(CardValues value)
        {
            int tempValue = (int)value + ((UnityEngine.Random.Range(0, 2) % 2) == 0 ? 1 : -1);

            if (tempValue <= 0)
            {
                tempValue = 2;
            }
            else
            if (tempValue >= 14)
            {
                tempValue = 1;
            }

            return (CardValues)tempValue;
        }
        /// <summary>
        /// Same rule as GetAvailableCardValue, starting from the value of a random active field
        /// card. With no such card, Random.Range(0, 0) yields 0 and indexing the empty list throws.
        /// </summary>
        public CardValues GetRandomAvailableCardValue()
        {
            List<GameplayCard> tempAllActiveCards = GetAllActiveCardsOnThePlayingField();
            int tempValue = (int)tempAllActiveCards[UnityEngine.Random.Range(0, tempAllActiveCards.Count)].Value + ((UnityEngine.Random.Range(0, 2) % 2) == 0 ? 1 : -1);

            if (tempValue <= 0)
            {
                tempValue = 2;
            }
            else
            if (tempValue >= 14)
            {
                tempValue = 1;
            }

            return (CardValues)tempValue;
        }
        /// <summary>
        /// The Select helpers compare the integer form of a card's value, suit, effect or temporary
        /// effect with the argument and turn its arrow on; they skip wild cards, and the
        /// SelectActive variants also require IsActive.
        /// </summary>
        public void SelectCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }
        public void SelectCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }
        public void SelectCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value && !CardsOnThePlayingField[i].IsWildCard)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }
        public void SelectCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value && !CardsOnThePlayingField[i].IsWildCard)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }
        /// <summary>
        /// Like SelectCardsOnThePlayingFieldWithValue, restricted to active cards; the three
        /// methods below do the same for suit, effect and temporary effect.
        /// </summary>
        public void SelectActiveCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }
        public void SelectActiveCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }
        public void SelectActiveCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if (CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard && (int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }
        public void SelectActiveCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if (CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard && (int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }
        /// <summary>
        /// Marks wild cards only, the cards the other Select helpers leave out.
        /// </summary>
        public void SelectAllWildCardsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }
        /// <summary>
        /// The Deselect helpers turn arrows off with the same matching as the Select helpers but do
        /// not skip wild cards.
        /// </summary>
        public void DeselectCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }
        public void DeselectCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }
        public void DeselectCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(false);
                    }
                }
            }
        }
        public void DeselectCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(false);
                    }
                }
            }
        }
        public void DeselectAllWildCardsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }
        /// <summary>
        /// The force-click helpers set IsForceClick on field cards matching the integer value,
        /// suit, effect or temporary effect, wild cards included; the Disable variants below clear
        /// it with the same matching.
        /// </summary>
        public void EnableFocrceClickToCardsOntThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = true;
                }
            }
        }
        public void EnableFocrceClickToCardsOntThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = true;
                }
            }
        }
        public void EnableFocrceClickToCardsOntThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = true;
                    }
                }
            }
        }
        public void EnableFocrceClickToCardsOntThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = true;
                    }
                }
            }
        }
        /// <summary>
        /// Sets IsForceClick on every field card regardless of value or kind.
        /// </summary>
        public void EnableForceClickToAllCadsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                CardsOnThePlayingField[i].IsForceClick = true;
            }
        }
        public void DisableFocrceClickToCardsOntThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = false;
                }
            }
        }
        public void DisableFocrceClickToCardsOntThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = false;
                }
            }
        }
        public void DisableFocrceClickToCardsOntThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = false;
                    }
                }
            }
        }
        public void DisableFocrceClickToCardsOntThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = false;
                    }
                }
            }
        }
        public void DisableForceClickToAllCadsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                CardsOnThePlayingField[i].IsForceClick = false;
            }
        }
        /// <summary>
        /// Lowest Layer among the field cards; an empty field returns the starting value 999.
        /// </summary>
        public int GetMinimalCardsLayer()
        {
            int tempCardsLayer = 999;

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Layer < tempCardsLayer)
                {
                    tempCardsLayer = CardsOnThePlayingField[i].Layer;
                }
            }

            return tempCardsLayer;
        }
        /// <summary>
        /// First event with this name, or null when none matches.
        /// </summary>
        public GameplayEvent GetEventWithName(string name)
        {
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    return GameplayEvents[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Expects a List&lt;object&gt; holding the event name at index 0 and the action at index
        /// 1, and acts on the first event with that name.
        /// </summary>
        public void AddActionToGameplayEvent(object value)
        {
            string tempName = (string)((List<object>)value)[0];
            object tempAction = ((List<object>)value)[1];

            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == tempName)
                {
                    // An event that has already fired and cannot repeat runs the action at once as
                    // a VoidDelegate instead of storing it, so late subscribers still see the
                    // one-time event.
                    if (GameplayEvents[i].IsTriggered && !GameplayEvents[i].IsRepeatable)
                    {
                        ((VoidDelegate)tempAction)();
                    }
                    else
                    {
                        GameplayEvents[i].AddEvent(tempAction);
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// Same list layout as AddActionToGameplayEvent; removes the action from the first event
        /// with that name.
        /// </summary>
        public void RemoveActionFromGameplayEvent(object value)
        {
            string tempName = (string)((List<object>)value)[0];
            object tempAction = ((List<object>)value)[1];

            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == tempName)
                {
                    GameplayEvents[i].RemoveEvent(tempAction);

                    break;
                }
            }
        }
        /// <summary>
        /// Invokes only the first event with this name; an unknown name does nothing.
        /// </summary>
        public void InvokeGameplayEvent(string name)
        {
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    GameplayEvents[i].Invoke();

                    break;
                }
            }
        }
        /// <summary>
        /// Returns the first panel of the type; an unknown type falls back to panel 0.
        /// </summary>
        public CurrencyPanel GetCurrencyPanelWithType(CurrencyTypes type)
        {
            for (int i = 0; i < CurrencyPanels.Count; i++)
            {
                if (CurrencyPanels[i].Type == type)
                {
                    return CurrencyPanels[i];
                }
            }

            return CurrencyPanels[0];
        }
        /// <summary>
        /// Pairs currencies and panels by index, so CurrencyPanels needs at least as many entries
        /// as Currencies.
        /// </summary>
        public void ResetCurrencyQuantityText()
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                CurrencyPanels[i].SetQuantityText(Currencies[i].Quantity.ToString());
            }
        }
        /// <summary>
        /// Shows the coin multiplier with one decimal: a best combo of 8 over a threshold of 3
        /// gives 1.5, printed as "1" + "." + "5". Below 1 it still reads correctly, for example 0.7
        /// as "0.7".
        /// </summary>
        public void ResetComboMultiplier()
        {
            double tempMultiplier = Math.Round(1 + (((float)MaxComboCollected - MiniMalComboSize) / 10), 1);

            ComboMultiplierText.text = Math.Truncate(tempMultiplier) + "." + Math.Round(Math.Abs(tempMultiplier - Math.Truncate(tempMultiplier)) * 10).ToString();
        }
        /// <summary>
        /// Adds to each entry of the type and refreshes the counters; a type not in Currencies
        /// changes nothing but the refresh.
        /// </summary>
        public void AddCurrency(CurrencyTypes type, int quantity)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == type)
                {
                    Currencies[i].Quantity += quantity;
                }
            }

            ResetCurrencyQuantityText();
        }
        /// <summary>
        /// Same as the overload above, taking type and amount from the Currency; the argument
        /// itself is left unchanged.
        /// </summary>
        public void AddCurrency(Currency currency)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == currency.Type)
                {
                    Currencies[i].Quantity += currency.Quantity;
                }
            }

            ResetCurrencyQuantityText();
        }
        /// <summary>
        /// Subtracts without a lower bound, so a quantity can go below zero.
        /// </summary>
        public void RemoveCurrency(CurrencyTypes type, int quantity)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == type)
                {
                    Currencies[i].Quantity -= quantity;
                }
            }

            ResetCurrencyQuantityText();
        }
        public void RemoveCurrency(Currency currency)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == currency.Type)
                {
                    Currencies[i].Quantity -= currency.Quantity;
                }
            }

            ResetCurrencyQuantityText();
        }
        /// <summary>
        /// First inactive pooled icon, or null when all of them are in use.
        /// </summary>
        public CurrencyMovingObject GetAvailableMovingObject()
        {
            for (int i = 0; i < CurrencyMovingObjects.Count; i++)
            {
                if (!CurrencyMovingObjects[i].gameObject.activeInHierarchy)
                {
                    return CurrencyMovingObjects[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Deals the field cards from the deck layer by layer, from 0 up to the highest layer in
        /// the level, 0.05 seconds between cards and 0.1 seconds between layers, with the UI
        /// blocked. The last card of the top layer ends the deal in its landing callback; with no
        /// card states at all that callback never runs.
        /// </summary>
        public IEnumerator MoveCardsToStartPosition()
        {
            int tempMaxCardsLayer = 0;
            List<List<GameplayCardState>> tempCardStatesSortList = new List<List<GameplayCardState>>();
            List<List<GameplayCard>> tempCardsSortList = new List<List<GameplayCard>>();

            UIBlockerObject.SetActive(true);

            AudioController.Instance.PlaySound(AudioKey.DistributionOfCards);

            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                if (Level.CardsStates[i].Layer > tempMaxCardsLayer)
                {
                    tempMaxCardsLayer = Level.CardsStates[i].Layer;
                }
            }

            for (int i = 0; i <= tempMaxCardsLayer; i++)
            {
                List<GameplayCardState> tempSortedCardStates = new List<GameplayCardState>();
                List<GameplayCard> tempSortedCards = new List<GameplayCard>();

                for (int j = 0; j < Level.CardsStates.Count; j++)
                {
                    if (Level.CardsStates[j].Layer == i)
                    {
                        tempSortedCardStates.Add(Level.CardsStates[j]);
                        // j pairs each state with its field card, relying on
                        // CardsOnThePlayingField still being in Level.CardsStates order.
                        tempSortedCards.Add(CardsOnThePlayingField[j]);
                    }
                }

                tempCardStatesSortList.Add(tempSortedCardStates);
                tempCardsSortList.Add(tempSortedCards);
            }

            for (int i = 0; i < tempCardStatesSortList.Count && i < tempCardsSortList.Count; i++)
            {
                for (int j = 0; j < tempCardStatesSortList[i].Count && j < tempCardsSortList[i].Count; j++)
                {
                    GameplayCard tempCard = tempCardsSortList[i][j];

                    // Inactive cards get the state's z rotation negated.
                    tempCard.transform.eulerAngles = new Vector3(0, 0, tempCard.IsActive ? tempCardStatesSortList[i][j].Rotation.eulerAngles.z : -tempCardStatesSortList[i][j].Rotation.eulerAngles.z);

                    // Both lists hold one entry per layer, so this tests for any layer but the
                    // last.
                    if (i != tempCardStatesSortList.Count - 1 && i != tempCardsSortList.Count - 1)
                    {
                        if (tempCardStatesSortList[i][j].IsActive || tempCardStatesSortList[i][j].IsWildCard)
                        {
                            tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false, () => { tempCard.Enable(); });
                        }
                        else
                        {
                            tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false);
                        }

                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        if (j != tempCardStatesSortList[i].Count - 1 && j != tempCardsSortList[i].Count - 1)
                        {
                            if (tempCardStatesSortList[i][j].IsActive || tempCardStatesSortList[i][j].IsWildCard)
                            {
                                tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false, () => { tempCard.Enable(); });
                            }
                            else
                            {
                                tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false);
                            }
                        }
                        else
                        {
                            if (tempCardStatesSortList[i][j].IsActive || tempCardStatesSortList[i][j].IsWildCard)
                            {
                                // Only this last card's callback ends the deal: draw the first
                                // deck card, unblock the UI, initialize skills and raise "Cards
                                // Handed Out". A last card that is neither active nor wild runs
                                // the same steps without enabling itself.
                                tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false, () => { tempCard.Enable(); AddLastCardInDeckToCollection(); UIBlockerObject.SetActive(false); InitializeSkills(); InvokeGameplayEvent("Cards Handed Out"); });
                            }
                            else
                            {
                                tempCard.MoveForTime(tempCardStatesSortList[i][j].Position, Constants.CardMoveTime, false, () => { AddLastCardInDeckToCollection(); UIBlockerObject.SetActive(false); InitializeSkills(); InvokeGameplayEvent("Cards Handed Out"); });
                            }
                        }

                        yield return new WaitForSeconds(0.05f);
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }

            // Runs as soon as the last flight has started, not when it lands: every field card
            // becomes playable and its rigidbody is woken.
            for (int i = 0; i < tempCardsSortList.Count; i++)
            {
                for (int j = 0; j < tempCardsSortList[i].Count; j++)
                {
                    tempCardsSortList[i][j].IsPlayable = true;
                    tempCardsSortList[i][j].Rigibody.WakeUp();
                }
            }

            yield return null;
        }
        /// <summary>
        /// Collects every field card, one per frame, from a copy, because AddCardToCollection
        /// removes each card from CardsOnThePlayingField.
        /// </summary>
        public IEnumerator MoveCardsToFinishPosition()
        {
            List<GameplayCard> tempCards = new List<GameplayCard>();

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                tempCards.Add(CardsOnThePlayingField[i]);
            }

            for (int i = 0; i < tempCards.Count; i++)
            {
                AddCardToCollection(tempCards[i]);

                yield return null;
            }

            CheckLevelToComplete();

            yield return null;
        }
        public IEnumerator MoveDeckCardsToFinishPosition()
        {
            yield return null;
        }
        /// <summary>
        /// End-of-level sequence, started once thanks to IsLevelComplete: hides both buttons,
        /// blocks the UI and turns each remaining deck card into a 5-coin icon flying to panel 0
        /// while the card moves onto the pile. The last icon's arrival unblocks the UI and calls
        /// CompleteLevel; with an empty deck CompleteLevel is called at once.
        /// </summary>
        private IEnumerator ConvertCardsInDeckToCurrency()
        {
            if (!IsLevelComplete)
            {
                FinishComboButtonObject.SetActive(false);
                CompleteLevelButtonObject.SetActive(false);

                UIBlockerObject.SetActive(true);

                IsLevelComplete = true;

                if (CardsInDeck.Count > 0)
                {
                    for (int i = 0; i < CardsInDeck.Count; i++)
                    {
                        CurrencyMovingObject currentCurrencyMovingObject = GetAvailableMovingObject();

                        currentCurrencyMovingObject.CurrentCurrency.Type = CurrencyTypes.Coins;
                        currentCurrencyMovingObject.CurrentCurrency.Quantity = 5;
                        currentCurrencyMovingObject.transform.localPosition = CardsInDeck[i].transform.position;
                        currentCurrencyMovingObject.BufferFinishPosition = CardsParentObject.transform.InverseTransformPoint(CurrencyPanels[0].CurrencyIconImage.transform.position);

                        // Pile slots continue from the current collection count plus the card's
                        // index, since deck cards are not added to CardsInCollection here.
                        CardsInDeck[i].MoveForTime(CollectedCardPosition + new Vector3(0, 0, -0.2f * (CardsInCollection.Count + i)), Constants.CardMoveTime, true);
                        CardsInDeck[i].Enable();

                        yield return new WaitForSeconds(0.05f);

                        currentCurrencyMovingObject.Initialize(CurrencyPanels[0].CurrencyIconImage.sprite, "Gameplay", 4, Vector3.one, Vector2.one * 70);
                        currentCurrencyMovingObject.PlayAnimation("Emergence");

                        if (i != CardsInDeck.Count - 1)
                        {
                            currentCurrencyMovingObject.MoveTo(currentCurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(currentCurrencyMovingObject.CurrentCurrency); });
                        }
                        else
                        {
                            currentCurrencyMovingObject.MoveTo(currentCurrencyMovingObject.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40, () => { AddCurrency(currentCurrencyMovingObject.CurrentCurrency); UIBlockerObject.SetActive(false); CompleteLevel(); });
                        }

                        yield return new WaitForSeconds(0.075f);
                    }
                }
                else
                {
                    UIBlockerObject.SetActive(false);
                    CompleteLevel();

                    yield return null;
                }
            }

            yield return null;
        }
        /// <summary>
        /// Turns on count stars 0.75 seconds apart.
        /// </summary>
        private IEnumerator ShowStars(int count)
        {
            for (int i = 0; i < count; i++)
            {
                StarsObjects[i].SetActive(true);

                yield return new WaitForSeconds(0.75f);
            }
        }
        /// <summary>
        /// Runs until stopped, which CompleteLevel does through StopAllCoroutines. Each round it
        /// waits a random whole number of seconds, picks a random temporary effect ID from the
        /// level and puts it on a random active field card that has none.
        /// </summary>
        private IEnumerator CreatingTempEffect()
        {
            System.Random tempRandom = new System.Random();

            while (true)
            {
                // Random.Next(15, 35) excludes 35, so waits range from 15 to 34 seconds.
                yield return new WaitForSeconds(tempRandom.Next(15, 35));

                CardTempEffects tempTempEffect = (CardTempEffects)Level.TempEffectsIDInLevel[tempRandom.Next(0, Level.TempEffectsIDInLevel.Count)];
                List<GameplayCard> tempCards = GetAllActiveCardsOnThePlayingField();
                int tempIndex = 0;

                try
                {
                    // With several candidates it redraws until it hits a card without a temporary
                    // effect, which the Exists check guarantees will happen. With one or no
                    // candidates it tries tempCards[0]; an empty list throws, and the catch lets
                    // the loop go on to the next round.
                    if (tempCards.Count > 1 && tempCards.Exists(x => x.TempEffect == null))
                    {
                        do
                        {
                            tempIndex = tempRandom.Next(0, tempCards.Count);
                        }
                        while (tempCards[tempIndex].TempEffect != null);

                        tempCards[tempIndex].CreateTempEffect(tempTempEffect);
                    }
                    else
                    {
                        if (tempCards[0].TempEffect == null)
                        {
                            tempCards[0].CreateTempEffect(tempTempEffect);
                        }
                    }
                }
                catch
                {

                }

                yield return null;
            }
        }
        #endregion

        #region Buffer Methods
        /// <summary>
        /// Captures the one-step undo snapshot: collected face values, the combo, every card list
        /// as GameplayCardState copies, the profile's collected wild cards and this level's wild
        /// pickup count. Each call clears the previous snapshot first.
        /// </summary>
        public void AddCardsStateToBuffer()
        {
            BufferCardValuesCollected.Clear();
            BufferCardsInDeck.Clear();
            BufferCardsOnThePlayingField.Clear();
            BufferCardsInCollection.Clear();
            BufferCardsInWildDeck.Clear();
            BufferCollectedWildCards.Clear();
            BufferComboCollected = ComboCollected;

            // The per-level pickup count lives in the profile, so it is saved here alongside the
            // cards.
            BufferCollectedWildCardsInLevelsCount = ProfilesController.Instance.CurrentProfile.GetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentLevel);

            for (int i = 0; i < CardValuesCollected.Count; i++)
            {
                BufferCardValuesCollected.Add(CardValuesCollected[i]);
            }

            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                BufferCardsInDeck.Add(new GameplayCardState(CardsInDeck[i]));
            }

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if (CardsOnThePlayingField[i].TempEffect != null)
                    {
                        // A card still moving is saved at its FinishPosition, so an undo puts it
                        // where it was heading. The four branches differ only in whether an effect
                        // and a temporary effect exist; missing ones are saved as Blank with
                        // parameter 0.
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].IsMove ? CardsOnThePlayingField[i].FinishPosition : CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].GetMainElementsRotation(), CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value, CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck, CardsOnThePlayingField[i].Effect.Effect, CardsOnThePlayingField[i].Effect.EffectParameter, CardEffects.Blank, 0, CardsOnThePlayingField[i].Effect.CurrentEffectParameter, CardsOnThePlayingField[i].TempEffect.Effect));
                    }
                    else
                    {
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].IsMove ? CardsOnThePlayingField[i].FinishPosition : CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].GetMainElementsRotation(), CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value, CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck, CardsOnThePlayingField[i].Effect.Effect, CardsOnThePlayingField[i].Effect.EffectParameter, CardEffects.Blank, 0, CardsOnThePlayingField[i].Effect.CurrentEffectParameter, CardTempEffects.Blank));
                    }
                }
                else if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].IsMove ? CardsOnThePlayingField[i].FinishPosition : CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].GetMainElementsRotation(), CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value, CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardsOnThePlayingField[i].TempEffect.Effect));
                }
                else
                {
                    BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].IsMove ? CardsOnThePlayingField[i].FinishPosition : CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].GetMainElementsRotation(), CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value, CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                }
            }

            for (int i = 0; i < CardsInCollection.Count; i++)
            {
                // Pile cards are saved at their slot positions, 0.2 apart on z with no rotation,
                // rather than at their current transforms.
                BufferCardsInCollection.Add(new GameplayCardState(CardsInCollection[i], CollectedCardPosition + new Vector3(0, 0, -0.2f * i), Quaternion.identity));
            }

            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                BufferCardsInWildDeck.Add(new GameplayCardState(CardsInWildDeck[i]));
            }

            // The profile's list is copied entry by entry into new states, so later changes to the
            // profile list do not reach the snapshot.
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                BufferCollectedWildCards.Add(new GameplayCardState(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i]));
            }
        }
        /// <summary>
        /// Undoes to the snapshot by destroying every card object and rebuilding each list from its
        /// saved states, re-registering effects and restoring the profile's wild cards and
        /// per-level count. Nothing happens while the four card buffers are empty, and they are
        /// cleared at the end, so a second undo without a new snapshot does nothing.
        /// </summary>
        public void RemoveCardsStateFromBuffer()
        {
            if (BufferCardsInDeck.Count > 0 || BufferCardsOnThePlayingField.Count > 0 || BufferCardsInCollection.Count > 0 || BufferCardsInWildDeck.Count > 0)
            {
                for (int i = 0; i < Cards.Count; i++)
                {
                    // The try keeps the loop going when an entry's object has already been
                    // destroyed, since reading gameObject from a destroyed component throws.
                    try
                    {
                        Destroy(Cards[i].gameObject);
                    }
                    catch
                    {

                    }
                }

                Cards.Clear();
                CardValuesCollected.Clear();
                CardsInDeck.Clear();
                CardsOnThePlayingField.Clear();
                CardsInCollection.Clear();
                CardsInWildDeck.Clear();
                // The profile's wild list is emptied here and refilled from the snapshot further
                // down.
                ProfilesController.Instance.CurrentProfile.CollectedWildCards.Clear();
                Effects.Clear();

                // Assigning through the property reruns the combo setter, so crossing the
                // threshold here shows or hides the combo UI and raises the matching event.
                ComboCollected = BufferComboCollected;

                for (int i = 0; i < BufferCardValuesCollected.Count; i++)
                {
                    CardValuesCollected.Add(BufferCardValuesCollected[i]);
                }

                for (int i = 0; i < BufferCardsInDeck.Count; i++)
                {
                    GameObject tempCardObject = Instantiate(CardPrefab);
                    GameplayCard tempCard;

                    tempCardObject.transform.SetParent(CardsParentObject.transform);
                    tempCardObject.transform.localScale = Vector3.one;

                    tempCard = tempCardObject.GetComponent<GameplayCard>();

                    tempCard.Initialize(BufferCardsInDeck[i].Suit, BufferCardsInDeck[i].Value, BufferCardsInDeck[i].IsStatic, BufferCardsInDeck[i].IsWildCard, BufferCardsInDeck[i].IsActive, BufferCardsInDeck[i].Layer, BufferCardsInDeck[i].IsPlayable, BufferCardsInDeck[i].IsInDeck, BufferCardsInDeck[i].Effect, BufferCardsInDeck[i].EffectParameter, BufferCardsInDeck[i].ExtraEffect, BufferCardsInDeck[i].ExtraEffectParameter, BufferCardsInDeck[i].CurrentEffectParameter, BufferCardsInDeck[i].TempEffect);
                    tempCardObject.transform.localPosition = BufferCardsInDeck[i].Position;
                    tempCardObject.transform.localRotation = BufferCardsInDeck[i].Rotation;
                    tempCard.MainElementsObject.transform.localRotation = BufferCardsInDeck[i].MainElementsRotation;

                    if (tempCard.Effect != null)
                    {
                        if (Effects.ContainsKey(tempCard.Effect.Effect))
                        {
                            Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                        }
                        else
                        {
                            Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                        }
                    }

                    Cards.Add(tempCard);
                    CardsInDeck.Add(tempCard);
                }

                for (int i = 0; i < BufferCardsOnThePlayingField.Count; i++)
                {
                    GameObject tempCardObject = Instantiate(CardPrefab);
                    GameplayCard tempCard;

                    tempCardObject.transform.SetParent(CardsParentObject.transform);
                    tempCardObject.transform.localScale = Vector3.one;

                    tempCard = tempCardObject.GetComponent<GameplayCard>();

                    tempCard.Initialize(BufferCardsOnThePlayingField[i].Suit, BufferCardsOnThePlayingField[i].Value, BufferCardsOnThePlayingField[i].IsStatic, BufferCardsOnThePlayingField[i].IsWildCard, BufferCardsOnThePlayingField[i].IsActive, BufferCardsOnThePlayingField[i].Layer, BufferCardsOnThePlayingField[i].IsPlayable, BufferCardsOnThePlayingField[i].IsInDeck, BufferCardsOnThePlayingField[i].Effect, BufferCardsOnThePlayingField[i].EffectParameter, BufferCardsOnThePlayingField[i].ExtraEffect, BufferCardsOnThePlayingField[i].ExtraEffectParameter, BufferCardsOnThePlayingField[i].CurrentEffectParameter, BufferCardsOnThePlayingField[i].TempEffect);
                    tempCardObject.transform.localPosition = BufferCardsOnThePlayingField[i].Position;
                    tempCardObject.transform.localRotation = BufferCardsOnThePlayingField[i].Rotation;
                    tempCard.MainElementsObject.transform.localRotation = BufferCardsOnThePlayingField[i].MainElementsRotation;

                    if (tempCard.Effect != null)
                    {
                        if (Effects.ContainsKey(tempCard.Effect.Effect))
                        {
                            Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                        }
                        else
                        {
                            Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                        }
                    }

                    Cards.Add(tempCard);
                    CardsOnThePlayingField.Add(tempCard);
                }

                for (int i = 0; i < BufferCardsInCollection.Count; i++)
                {
                    GameObject tempCardObject = Instantiate(CardPrefab);
                    GameplayCard tempCard;

                    tempCardObject.transform.SetParent(CardsParentObject.transform);
                    tempCardObject.transform.localScale = Vector3.one;

                    tempCard = tempCardObject.GetComponent<GameplayCard>();

                    tempCard.Initialize(BufferCardsInCollection[i].Suit, BufferCardsInCollection[i].Value, BufferCardsInCollection[i].IsStatic, BufferCardsInCollection[i].IsWildCard, BufferCardsInCollection[i].IsActive, BufferCardsInCollection[i].Layer, BufferCardsInCollection[i].IsPlayable, BufferCardsInCollection[i].IsInDeck, BufferCardsInCollection[i].Effect, BufferCardsInCollection[i].EffectParameter, BufferCardsInCollection[i].ExtraEffect, BufferCardsInCollection[i].ExtraEffectParameter, BufferCardsInCollection[i].CurrentEffectParameter, BufferCardsInCollection[i].TempEffect);
                    tempCardObject.transform.localPosition = BufferCardsInCollection[i].Position;
                    tempCardObject.transform.localRotation = BufferCardsInCollection[i].Rotation;
                    tempCard.MainElementsObject.transform.localRotation = BufferCardsInCollection[i].MainElementsRotation;

                    if (tempCard.Effect != null)
                    {
                        if (Effects.ContainsKey(tempCard.Effect.Effect))
                        {
                            Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                        }
                        else
                        {
                            Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                        }
                    }

                    Cards.Add(tempCard);
                    CardsInCollection.Add(tempCard);
                }

                for (int i = 0; i < BufferCardsInWildDeck.Count; i++)
                {
                    GameObject tempCardObject = Instantiate(CardPrefab);
                    GameplayCard tempCard;

                    tempCardObject.transform.SetParent(CardsParentObject.transform);
                    tempCardObject.transform.localScale = Vector3.one;

                    tempCard = tempCardObject.GetComponent<GameplayCard>();

                    tempCard.Initialize(BufferCardsInWildDeck[i].Suit, BufferCardsInWildDeck[i].Value, BufferCardsInWildDeck[i].IsStatic, BufferCardsInWildDeck[i].IsWildCard, BufferCardsInWildDeck[i].IsActive, BufferCardsInWildDeck[i].Layer, BufferCardsInWildDeck[i].IsPlayable, BufferCardsInWildDeck[i].IsInDeck, BufferCardsInWildDeck[i].Effect, BufferCardsInWildDeck[i].EffectParameter, BufferCardsInWildDeck[i].ExtraEffect, BufferCardsInWildDeck[i].ExtraEffectParameter, BufferCardsInWildDeck[i].CurrentEffectParameter, BufferCardsInWildDeck[i].TempEffect);
                    tempCardObject.transform.localPosition = BufferCardsInWildDeck[i].Position;
                    tempCardObject.transform.localRotation = BufferCardsInWildDeck[i].Rotation;
                    tempCard.MainElementsObject.transform.localRotation = BufferCardsInWildDeck[i].MainElementsRotation;

                    if (tempCard.Effect != null)
                    {
                        if (Effects.ContainsKey(tempCard.Effect.Effect))
                        {
                            Effects[tempCard.Effect.Effect].Add(tempCard.Effect);
                        }
                        else
                        {
                            Effects.Add(tempCard.Effect.Effect, new List<GameplayCardEffect>() { tempCard.Effect });
                        }
                    }

                    Cards.Add(tempCard);
                    CardsInWildDeck.Add(tempCard);
                }

                for (int i = 0; i < BufferCollectedWildCards.Count; i++)
                {
                    ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(BufferCollectedWildCards[i]);
                }

                ProfilesController.Instance.CurrentProfile.SetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentLevel, BufferCollectedWildCardsInLevelsCount);

                // The restored pile must hold at least one card, because its top card becomes the
                // card to follow.
                CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
                CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;

                List<GameplayCard> tempCardsOnPlayingFieldWithMinimalLayers = GetAllCardsOnThePlayingFieldWithLayer(GetMinimalCardsLayer());

                // Icons still shown and not flying were linked to destroyed card objects; each is
                // moved onto a different random lowest-layer card of the rebuilt field.
                for (int i = 0; i < CurrencyMovingObjects.Count; i++)
                {
                    if (CurrencyMovingObjects[i].gameObject.activeInHierarchy && !CurrencyMovingObjects[i].IsMove)
                    {
                        GameplayCard tempCard = tempCardsOnPlayingFieldWithMinimalLayers[UnityEngine.Random.Range(0, tempCardsOnPlayingFieldWithMinimalLayers.Count)];

                        tempCard.CurrencyMovingObject = CurrencyMovingObjects[i];

                        CurrencyMovingObjects[i].transform.localPosition = tempCard.transform.localPosition;
                        tempCardsOnPlayingFieldWithMinimalLayers.Remove(tempCard);
                    }
                }

                BufferCardValuesCollected.Clear();
                BufferCardsInDeck.Clear();
                BufferCardsOnThePlayingField.Clear();
                BufferCardsInCollection.Clear();
                BufferCardsInWildDeck.Clear();

                // The undo button stays disabled until the next snapshot.
                RemoveLastActionButtonState.Disabled();

                InvokeGameplayEvent("Remove Cards State From Buffer");
            }
        }
        #endregion

        #region Other Gameplay Methods
        public void EnableStore(bool value)
        {
            StoreController.Instance.EnableStoryWindow(value);
        }
        /// <summary>
        /// Reloads the gameplay scene. CompleteLevel has already called IncreaseLevel, so passing
        /// true steps CurrentLevel back to the level just played.
        /// </summary>
        public void Restart(bool reduceLevel)
        {
            if (reduceLevel)
            {
                ProfilesController.Instance.CurrentProfile.CurrentLevel -= 1;
            }

            ScenesController.LoadScene(Scenes.Gameplay);
        }
        public void ToMap()
        {
            ScenesController.LoadSceneAsync(Scenes.Map);
        }
        /// <summary>
        /// Opens the map for levels listed in LevelsRedirectToMap. Otherwise it asks for a
        /// zero-star level in the last chosen world and plays it, adding 1 to the returned ID to
        /// get the level number; a negative result also leads to the map.
        /// </summary>
        public void NextLevel()
        {
            if (LevelsRedirectToMap.Contains(ProfilesController.Instance.CurrentProfile.CurrentLevel))
            {
                ScenesController.LoadScene(Scenes.Map);
            }
            else
            {
                int tempLevelID = ProfilesController.Instance.CheckingLevelsWithZeroStars(Game.Instance.LastChoosedWorld);

                if (tempLevelID >= 0)
                {
                    ProfilesController.Instance.CurrentProfile.CurrentLevel = tempLevelID + 1;
                    ScenesController.LoadScene(Scenes.Gameplay);
                }
                else
                {
                    ScenesController.LoadScene(Scenes.Map);
                }
            }
        }
        /// <summary>
        /// On opening, syncs the window with the profile: clears every highlight, marks the
        /// selected card back and suit style by their 1-based indices, and sets the sliders and
        /// toggles. Closing only hides the window.
        /// </summary>
        public void EnablePauseWindow(bool value)
        {
            if (value)
            {
                for (int i = 0; i < ShirtsBorderObjects.Count; i++)
                {
                    ShirtsBorderObjects[i].SetActive(false);
                }
                for (int i = 0; i < SuitsBorderObjects.Count; i++)
                {
                    SuitsBorderObjects[i].SetActive(false);
                }

                ShirtsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedShirtIndex - 1].SetActive(true);
                SuitsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedSuitIndex - 1].SetActive(true);

                MusicSlider.value = ProfilesController.Instance.CurrentProfile.MusicVolumeValue;
                SoundSlider.value = ProfilesController.Instance.CurrentProfile.SoundVolumeValue;
                FullscreenToggle.isOn = Screen.fullScreen;
                CursorToggle.isOn = ProfilesController.Instance.CurrentProfile.IsCursorEnable;
            }

            PauseWindowObject.SetActive(value);
        }
        #endregion

        #region Pause Window Methods
        /// <summary>
        /// Stores the 1-based card-back choice, saves the profile and reloads every card's
        /// appearance so the change shows at once.
        /// </summary>
        public void SelectShirt(int index)
        {
            for (int i = 0; i < ShirtsBorderObjects.Count; i++)
            {
                ShirtsBorderObjects[i].SetActive(false);
            }

            ShirtsBorderObjects[index - 1].SetActive(true);

            AudioController.Instance.PlaySound(AudioKey.Click2);

            ProfilesController.Instance.CurrentProfile.SelectedShirtIndex = index;
            ProfilesController.Instance.SaveProfilesData();

            for (int i = 0; i < Cards.Count; i++)
            {
                Cards[i].LoadAppearance();
            }
        }
        /// <summary>
        /// Same as SelectShirt for the suit style.
        /// </summary>
        public void SelectSuit(int index)
        {
            for (int i = 0; i < SuitsBorderObjects.Count; i++)
            {
                SuitsBorderObjects[i].SetActive(false);
            }

            SuitsBorderObjects[index - 1].SetActive(true);

            AudioController.Instance.PlaySound(AudioKey.Click2);
            ProfilesController.Instance.CurrentProfile.SelectedSuitIndex = index;
            ProfilesController.Instance.SaveProfilesData();

            for (int i = 0; i < Cards.Count; i++)
            {
                Cards[i].LoadAppearance();
            }
        }
        /// <summary>
        /// Each change plays a click, stores the volume in the profile and saves it immediately.
        /// </summary>
        public void MusicSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);
            ProfilesController.Instance.CurrentProfile.MusicVolumeValue = value;
            ProfilesController.Instance.SaveProfilesData();
        }
        public void SoundSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);
            ProfilesController.Instance.CurrentProfile.SoundVolumeValue = value;
            ProfilesController.Instance.SaveProfilesData();
        }
        public void OnClose()
        {
        }
        /// <summary>
        /// Flips fullscreen relative to the screen's actual state rather than the toggle's value,
        /// saves the choice and applies it with the fixed 1366 by 768 resolution.
        /// </summary>
        public void FullscreenValueChange()
        {
            ProfilesController.Instance.CurrentProfile.IsFullScreenEnable = !Screen.fullScreen;
            ProfilesController.Instance.SaveProfilesData();
            Screen.SetResolution(1366, 768, ProfilesController.Instance.CurrentProfile.IsFullScreenEnable);

            AudioController.Instance.PlaySound(AudioKey.Click1);
        }
        /// <summary>
        /// Switches between the "Cursor" texture and the system cursor, then stores and saves the
        /// choice; DestroyEffectAvailable reads the same profile flag when it leaves destroy mode.
        /// </summary>
        public void CursorToggleValueChange(bool value)
        {
            if (value)
            {
                Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.ForceSoftware);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }

            AudioController.Instance.PlaySound(AudioKey.Click1);

            ProfilesController.Instance.CurrentProfile.IsCursorEnable = value;
            ProfilesController.Instance.SaveProfilesData();
        }
        #endregion
    }
}
