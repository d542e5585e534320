/*
 * Drives one skill button whose readiness is stored per skill Id in the current profile: a charge
 * count and a cooldown counted in steps, not seconds. Initialize reveals the skill once the
 * profile has unlocked it, and DecreaseCooldownTime counts the cooldown down one step per call.
 * When the cooldown reaches 0, ResetState refills the charges to 1, or to 2 when the item with the
 * same Id is achieved. A click goes through OnMouseDown to RequestUsing, which raises the request
 * event and plays a using animation, while Using raises the using event, spends a charge and
 * restarts the cooldown when none remain.
 */
namespace Solitaire
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using TMPro;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class GameplaySkill : MonoBehaviour
    {
        [SerializeField]
        private int id;

        [Space]
        [SerializeField]
        private int levelForEmerged;

        [Space]
        [SerializeField]
        private int baseCooldownTime;

        /// <summary>
        /// Remaining cooldown steps; 0 means usable if a charge remains. Writing through the
        /// property keeps the cooldown image in step.
        /// </summary>
        [SerializeField]
        private int currentCooldownTime;

        /// <summary>
        /// When true, clicks and hover bypass the cooldown, charge and open-window checks, and
        /// Using raises its event without spending a charge.
        /// </summary>
        [Space]
        [SerializeField]
        private bool isForceClick;

        [Space]
        [SerializeField]
        private Animator animator;

        [Space]
        [SerializeField]
        private SpriteRenderer mainSpriteRenderer;

        [SerializeField]
        private SpriteRenderer extraSpriteRenderer;

        [Space]
        [SerializeField]
        private TMP_Text cooldownTimeText;

        [Space]
        [SerializeField]
        private Image cooldownImage;

        [Space]
        [SerializeField]
        private CircleCollider2D circleCollider2;

        [Space]
        [SerializeField]
        private CustomEvent requestUsingEvent;

        [Space]
        [SerializeField]
        private CustomEvent usingEvent;

        [Space]
        [SerializeField]
        private float animationSpeed;

        [Space]
        [SerializeField]
        private RectTransform skillСover;
            
        [Space]
        [SerializeField] 
        private Vector3 skillСoverStartRotation;

        [SerializeField]
        private Vector3 skillСoverFinishRotation;

        [Space]
        [SerializeField]
        private GameObject skillDescription;

        /// <summary>
        /// Handle of the pending delayed show of the description, kept so it can be stopped when
        /// the pointer leaves or the skill is used.
        /// </summary>
        [Space]
        [SerializeField]
        private Coroutine descriptionWindowCoroutine;

        [SerializeField]
        private TMP_Text textSkillDescription;

        public int Id { get => id; set => id = value; }

        public int LevelForEmerged { get => levelForEmerged; set => levelForEmerged = value;  }

        public int BaseCooldownTime { get => baseCooldownTime; set => baseCooldownTime = value; }

        public int CurrentCooldownTime
        {
            get => currentCooldownTime;
            set
            {
                currentCooldownTime = value;
                // The fill runs from 0 at a fresh cooldown to 1 when ready: with base 4, a value
                // of 3 gives 0.25 and 0 gives 1. The 1f factor forces float division, and
                // BaseCooldownTime must be nonzero for a finite fill.
                this.CooldownImage.fillAmount = 1 - (1f * currentCooldownTime / this.BaseCooldownTime);
            }
        }

        public bool IsForceClick { get => isForceClick; set => isForceClick = value; }

        public Animator Animator { get => animator; set => animator = value; }

        public SpriteRenderer MainSpriteRenderer { get => mainSpriteRenderer; set => mainSpriteRenderer = value; }

        public SpriteRenderer ExtraSpriteRenderer { get => extraSpriteRenderer; set => extraSpriteRenderer = value; }

        public TMP_Text CooldownTimeText { get => cooldownTimeText; set => cooldownTimeText = value; }

        public Image CooldownImage { get => cooldownImage; set => cooldownImage = value; }

        public CircleCollider2D CircleCollider2 { get => circleCollider2; set => circleCollider2 = value; }

        public CustomEvent RequestUsingEvent { get => requestUsingEvent; set => requestUsingEvent = value; }

        public CustomEvent UsingEvent { get => usingEvent; set => usingEvent = value; }

        public float AnimationSpeed { get => animationSpeed; set => animationSpeed = value; }

        public RectTransform SkillСover { get => skillСover; set => skillСover = value; }

        public Vector3 SkillСoverStartRotation { get => skillСoverStartRotation; set => skillСoverStartRotation = value; }

        public Vector3 SkillСoverFinishRotation { get => skillСoverFinishRotation; set => skillСoverFinishRotation = value; }

        public GameObject SkillDescription { get => skillDescription;  set => skillDescription = value; }

        public Coroutine DescriptionWindowCoroutine { get => descriptionWindowCoroutine; set => descriptionWindowCoroutine = value; }

        public TMP_Text TextSkillDescription { get => textSkillDescription; set => textSkillDescription = value; }

        private void Awake()
        {
            if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= this.LevelForEmerged)
            {
                if (ProfilesController.Instance.CurrentProfile.GetSkillEmergedStateWithId(this.Id).Achieved == false)
                {
                    return;
                }

                if(ProfilesController.Instance.CurrentProfile.GetCurrentSkillCooldonwTimeWithId(this.Id) > 0)
                {
                    var tempSkillCooldown = ProfilesController.Instance.CurrentProfile.GetCurrentSkillCooldonwTimeWithId(this.Id);

                    // Inside this branch the stored cooldown is positive, so the argument is false
                    // and the main sprite stays hidden.
                    this.MainSpriteRenderer.gameObject.SetActive(tempSkillCooldown <= 0);
                }
            }
        }

        private void Update()
        {
            // Keypad 9 cuts a running cooldown to 1 step, so a following DecreaseCooldownTime can
            // bring it to 0; nothing is saved to the profile here.
            if (Input.GetKeyDown(KeyCode.Keypad9) && this.CurrentCooldownTime > 0)
            {
                this.CurrentCooldownTime = 1;
            }
        }

        /// <summary>
        /// Handles two cases for an unlocked skill. An already emerged skill is shown with its
        /// saved cooldown, and a skill reaching its emergence level is shown ready and marked
        /// emerged. On a later level without the emerged flag, the GameObject's active state is
        /// left unchanged.
        /// </summary>
        public void Initialize()
        {
            if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= this.LevelForEmerged)
            {
                if (ProfilesController.Instance.CurrentProfile.GetSkillEmergedStateWithId(this.Id).Achieved == true)
                {
                    this.gameObject.SetActive(true);

                    this.CurrentCooldownTimeInitialize();

                    this.MainSpriteRenderer.gameObject.SetActive(this.CurrentCooldownTime <= 0);

                    if (this.CurrentCooldownTime <= 0)
                    {
                        AudioController.Instance.PlaySound(AudioKey.SkillReset);
                        this.PlayAnimation("Recovery");
                    }

                    // The event name is built from the Id; for example, Id 2 gives "Skill 2
                    // Achieved".
                    GameplayController.Instance.InvokeGameplayEvent("Skill " + this.Id.ToString() + " Achieved");
                    return;
                }

                if (ProfilesController.Instance.CurrentProfile.CurrentLevel == this.LevelForEmerged)
                {
                    this.gameObject.SetActive(true);

                    // A newly emerging skill starts ready; its charge count is not set here.
                    this.CurrentCooldownTime = 0;

                    ProfilesController.Instance.CurrentProfile.SetSkillEmergedStateWitId(this.Id, true);

                    AudioController.Instance.PlaySound(AudioKey.SkillReset);
                    this.PlayAnimation("Emerging");
                }
            }
        }

        /// <summary>
        /// Loads the saved cooldown, then makes it agree with the saved charges. Saved 3 with 1
        /// charge gives 0, saved 0 with 0 charges gives BaseCooldownTime, and saved 3 with 0
        /// charges stays 3. The result is not written back.
        /// </summary>
        public void CurrentCooldownTimeInitialize()
        {
            this.CurrentCooldownTime = ProfilesController.Instance.CurrentProfile.GetCurrentSkillCooldonwTimeWithId(this.Id);

            if (this.CurrentCooldownTime != 0 & ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) >= 1)
            {
                this.CurrentCooldownTime = 0;
            }

            if (this.CurrentCooldownTime == 0 & ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) == 0)
            {
                this.CurrentCooldownTime = this.BaseCooldownTime;
            }
        }

        /// <summary>
        /// Makes the skill ready at once and saves cooldown 0. Charges become 2 when the same-Id
        /// item is achieved and at least one charge remains; otherwise they become 1 with the
        /// Recovery animation, so going from 1 to 2 plays no animation.
        /// </summary>
        public void ResetCooldownTime()
        {
            this.CurrentCooldownTime = 0;
            this.MainSpriteRenderer.gameObject.SetActive(true);

            if (ProfilesController.Instance.CurrentProfile.GetItemStateWithId(this.Id).Achieved
                && ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) >= 1)
            {
                ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 2);
            }
            else
            {
                ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 1);

                this.PlayAnimation("Recovery");
            }

            ProfilesController.Instance.CurrentProfile.SetCurrentSkillCooldownTimeWithId(this.Id, this.CurrentCooldownTime);
        }

        /// <summary>
        /// Only visual: the cooldown value, charges and profile stay unchanged, so the next write
        /// to CurrentCooldownTime restores the partial fill.
        /// </summary>
        public void ResetUsage()
        {
            this.MainSpriteRenderer.gameObject.SetActive(true);

            if (this.CurrentCooldownTime != 0)
            {
                this.CooldownImage.fillAmount = 1;

                AudioController.Instance.PlaySound(AudioKey.SkillReset);
                this.PlayAnimation("Recovery");
            }
        }

        /// <summary>
        /// Has three outcomes. During a cooldown the sprite is hidden; with cooldown 0 and no
        /// charges, they refill to 2 (item achieved) or 1, with sound and animation; with charges
        /// left, nothing happens.
        /// </summary>
        public void ResetState()
        {
            if (this.CurrentCooldownTime > 0)
            {
                this.MainSpriteRenderer.gameObject.SetActive(false);

                return;
            }

            if (ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) == 0)
            {
                this.MainSpriteRenderer.gameObject.SetActive(true);

                if (ProfilesController.Instance.CurrentProfile.GetItemStateWithId(this.Id).Achieved)
                {
                    ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 2);
                }
                else
                {
                    ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 1);
                }

                AudioController.Instance.PlaySound(AudioKey.SkillReset);
                this.PlayAnimation("Recovery");
            }
        }

        /// <summary>
        /// Unlike ResetState, it rewrites the charges whenever the cooldown is 0 and plays no
        /// sound. A value of 2 needs both the achieved item and an existing charge, so 0 charges
        /// become 1 even when the item is achieved.
        /// </summary>
        public void ResetStateAfterTutorial()
        {
            this.CooldownImage.fillAmount = 1 - (1f* this.CurrentCooldownTime / this.BaseCooldownTime);

            if (this.CurrentCooldownTime > 0)
            {
                this.MainSpriteRenderer.gameObject.SetActive(false);
                return;
            }

            this.MainSpriteRenderer.gameObject.SetActive(true);

            if (ProfilesController.Instance.CurrentProfile.GetItemStateWithId(this.Id).Achieved && ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) >= 1)
            {
                ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 2);
            }
            else
            {
                ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, 1);
            }


            this.PlayAnimation("Recovery");
        }

        public void DecreaseCooldownTime()
        {
            if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel < this.LevelForEmerged)
            {
                return;
            }

            // Counts down only while no charges remain. For example, cooldown 1 becomes 0,
            // ResetState refills the charges, and the 0 is then saved.
            if (this.CurrentCooldownTime != 0 && ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) == 0)
            {
                this.CurrentCooldownTime--;

                this.ResetState();

                ProfilesController.Instance.CurrentProfile.SetCurrentSkillCooldownTimeWithId(this.Id, this.CurrentCooldownTime);
            }
        }

        public void PlayAnimation(string name)
        {
            // The Animator is enabled first so the state plays even if it was disabled.
            this.Animator.enabled = true;
            this.Animator.Play(name);
        }

        /// <summary>
        /// Must run through StartCoroutine; the StopAllCoroutines calls in RequestUsing and
        /// OnMouseEnter cancel it while it waits.
        /// </summary>
        public IEnumerator PlaAnimationWithDelay(string name, float delay)
        {
            yield return new WaitForSeconds(delay);

            this.PlayAnimation(name);
        }

        public void RequestUsing()
        {
            // The skill is usable when ready with a charge, or always when forced; the charge is
            // spent in Using, not here.
            if ((this.CurrentCooldownTime == 0 && ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) > 0) || this.IsForceClick)
            {
                this.StopDescriptionWindowCoroutine();
                // Also cancels pending delayed animations on this component.
                this.StopAllCoroutines();

                this.RequestUsingEvent.MainEvent.Invoke();

                // The extra animation plays when more than one charge remains and the click is not
                // forced.
                if (ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) > 1 && IsForceClick == false)
                {
                    this.PlayAnimation("Using With Extra");
                }
                else
                {
                    this.PlayAnimation("Using");
                }
            }
        }

        /// <summary>
        /// A forced use empties the fill and keeps the charges. Otherwise one charge is spent: 2
        /// charges become 1 with no cooldown, and 1 becomes 0, which starts and saves a full
        /// cooldown.
        /// </summary>
        public void Using() 
        {
            if (ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) > 0 || IsForceClick)
            {
                if (this.IsForceClick)
                {
                    this.UsingEvent.MainEvent.Invoke();
                    this.CooldownImage.fillAmount = 0;
                }
                else
                {
                    this.UsingEvent.MainEvent.Invoke();

                    ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(this.Id, ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) - 1);

                    if (ProfilesController.Instance.CurrentProfile.GetCurrentSkillCountWithId(this.id) == 0)
                    {
                        this.CurrentCooldownTime = this.baseCooldownTime;
                        ProfilesController.Instance.CurrentProfile.SetCurrentSkillCooldownTimeWithId(this.Id, this.CurrentCooldownTime);
                    }
                }
            }
        }

        public IEnumerator DoWithDelay(UnityAction action, float delay)
        {
            yield return new WaitForSeconds(delay);

            action?.Invoke();
        }

        /// <summary>
        /// Cancels a pending delayed show, clears the handle and hides the description whether or
        /// not it was shown.
        /// </summary>
        private void StopDescriptionWindowCoroutine()
        {
            if (this.DescriptionWindowCoroutine != null)
            {
                this.StopCoroutine(this.DescriptionWindowCoroutine);
            }

            this.DescriptionWindowCoroutine = null;

            this.SkillDescription?.SetActive(false);
        }

        private void OnMouseDown()
        {
            // Clicks are ignored while any window is open unless forced; Unity sends this message
            // only to objects with a collider.
            if (Game.Instance.AnyWindowActive == false || this.IsForceClick)
            {
                this.RequestUsing();
            }
        }

        private void OnMouseEnter()
        {
            if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel < this.LevelForEmerged || TutorialController.Instance.TutorialIsActive())
            {
                return;
            }

            if ((this.CurrentCooldownTime == 0 && Game.Instance.AnyWindowActive == false) || this.IsForceClick)
            {
                // Stopping all coroutines first keeps repeated enters from stacking delayed shows.
                this.StopAllCoroutines();
                this.DescriptionWindowCoroutine = StartCoroutine(DoWithDelay(() => 
                {
                    this.SkillDescription?.SetActive(true);
                }
                , 0.75f));
            }
        }

        private void OnMouseExit()
        {
            if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel < this.LevelForEmerged || TutorialController.Instance.TutorialIsActive())
            {
                return;
            }

            // Uses the same conditions as OnMouseEnter; if they no longer hold, nothing is
            // cancelled here.
            if ((this.CurrentCooldownTime == 0 && Game.Instance.AnyWindowActive == false) || this.IsForceClick)
            {
                this.StopDescriptionWindowCoroutine();
            }
        }
    }
}
