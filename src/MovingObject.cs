/*
 * Animates a sprite object from where it stands to a target position, scale and, in one variant,
 * sprite size, then hides it. Initialize sets up the SpriteRenderer and shows the object. A MoveTo
 * overload then stops any running move and starts one of the two MoveToTarge coroutines. These
 * wait 0.15 s, interpolate over the given time, set IsMove while running, call the finish action
 * and deactivate the GameObject. The parameterless overloads use the inspector defaults and fire
 * DefaultFinishMoveEvent at the end.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    public class MovingObject : MonoBehaviour
    {
        #region Serialize Variables
        [SerializeField]
        private SpriteRenderer mainSpriteRenderer;

        [Space]
        [SerializeField]
        private Animator animator;

        [Space]
        [Header("Default Value")]
        [SerializeField]
        private Vector3 defaultStartPosition = Vector3.zero;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishPosition = Vector3.zero;

        [Space]
        [SerializeField]
        private float defaultTime = 1.0f;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishScale = Vector3.one;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishSize = Vector3.one;

        [Space]
        [SerializeField]
        private UnityEvent defaultFinishMoveEvent;

        [Space]
        [Header("Buffer")]
        [SerializeField]
        private Vector3 bufferFinishPosition;

        [Space]
        [SerializeField]
        private bool isMove;
        #endregion

        #region Properties
        public SpriteRenderer MainSpriteRenderer
        {
            get
            {
                return mainSpriteRenderer;
            }

            set
            {
                mainSpriteRenderer = value;
            }
        }

        public Animator Animator
        {
            get
            {
                return animator;
            }

            set
            {
                animator = value;
            }
        }

        public Vector3 DefaultStartPosition
        {
            get
            {
                return defaultStartPosition;
            }

            set
            {
                defaultStartPosition = value;
            }
        }

        public Vector3 DefaultFinishPosition
        {
            get
            {
                return defaultFinishPosition;
            }

            set
            {
                defaultFinishPosition = value;
            }
        }

        public float DefaultTime
        {
            get
            {
                return defaultTime;
            }

            set
            {
                defaultTime = value;
            }
        }

        public Vector3 DefaultFinishScale
        {
            get
            {
                return defaultFinishScale;
            }

            set
            {
                defaultFinishScale = value;
            }
        }

        public Vector3 DefaultFinishSize
        {
            get
            {
                return defaultFinishSize;
            }

            set
            {
                defaultFinishSize = value;
            }
        }

        public UnityEvent DefaultFinishMoveEvent
        {
            get
            {
                return defaultFinishMoveEvent;
            }

            set
            {
                defaultFinishMoveEvent = value;
            }
        }

        public Vector3 BufferFinishPosition
        {
            get
            {
                return bufferFinishPosition;
            }

            set
            {
                bufferFinishPosition = value;
            }
        }

        public bool IsMove
        {
            get
            {
                return isMove;
            }

            set
            {
                isMove = value;
            }
        }
        #endregion

        public void Initialize(Sprite sprite, string sortingLayerName, int sortingOrder, Vector3 startScale, Vector2 startSize)
        {
            this.MainSpriteRenderer.sprite = sprite;
            this.MainSpriteRenderer.sortingLayerName = sortingLayerName;
            this.MainSpriteRenderer.sortingOrder = sortingOrder;
            // size only changes what is drawn when the renderer uses the Sliced or Tiled draw
            // mode.
            this.MainSpriteRenderer.size = startSize;

            // Activating the object last means it appears with its sprite, sorting and size
            // already set.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The Animator is enabled before Play, so an Animator left disabled still starts the named
        /// state.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            Animator.enabled = true;
            Animator.Play(animationName);
        }

        public void MoveTo()
        {
            // Stopping all coroutines first ends any move in progress before its finish action, so
            // only the newest move's action runs.
            StopAllCoroutines();
            StartCoroutine(MoveToTarge(this.DefaultFinishPosition, this.DefaultTime, this.DefaultFinishScale, delegate { this.DefaultFinishMoveEvent.Invoke(); }));
        }

        public void MoveTo(bool resetToStartPosition)
        {
            if (resetToStartPosition)
            {
                // With true, the object jumps to DefaultStartPosition, which becomes the start
                // point the coroutine captures.
                this.transform.localPosition = this.DefaultStartPosition;
            }

            StopAllCoroutines();
            StartCoroutine(MoveToTarge(this.DefaultFinishPosition, this.DefaultTime, this.DefaultFinishScale, delegate { this.DefaultFinishMoveEvent.Invoke(); }));
        }

        public void MoveTo(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            // Scale is reset to one first, so the scale interpolation always begins at one rather
            // than at whatever a previous move left.
            this.transform.localScale = Vector3.one;

            StopAllCoroutines();
            StartCoroutine(MoveToTarge(targetPosition, time, finishScale, finishSize, finishMoveAction));
        }

        /// <summary>
        /// Start position, scale and size are captured before the 0.15 s wait, so changes made
        /// during the wait are overwritten by the first interpolated frame. Lerp clamps
        /// currentMoveTime / time at 1, so once time has elapsed the values land exactly on the
        /// targets and the loop ends. Example: time 1.0 at 50 frames per second moves about 2% per
        /// frame and reaches halfway after 25 frames. If the start already equals the target, the
        /// loop is skipped and the finish action runs right after the wait.
        /// </summary>
        private IEnumerator MoveToTarge(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            Vector2 tempBaseSize = this.MainSpriteRenderer.size;

            float currentMoveTime = 0.0f;

            yield return new WaitForSeconds(0.15f);

            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);
                this.MainSpriteRenderer.size = Vector2.Lerp(tempBaseSize, finishSize, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction.Invoke();
            }

            // The object is deactivated after the finish action, so the action runs while the
            // object is still active. Initialize activates it again.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Works like the overload above but leaves the sprite size untouched. The parameterless
        /// MoveTo overloads use this one.
        /// </summary>
        private IEnumerator MoveToTarge(Vector3 targetPosition, float time, Vector3 finishScale, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            float currentMoveTime = 0.0f;

            yield return new WaitForSeconds(0.15f);

            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction.Invoke();
            }

            gameObject.SetActive(false);
        }
    }
}
