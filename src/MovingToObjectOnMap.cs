/*
 * Moves one map object between per-element start and finish positions and scales set in the
 * inspector. Each MovingElement holds a pair of positions and scales, a duration, and events for
 * reaching the start or the finish. The public Move methods pick an element by index, by
 * LastUsedIndex or by Game.Instance.LastChoosedWorld. They stop the running move and start
 * MoveToTarget, which interpolates this GameObject's local position and scale and then fires the
 * element's event. IsMove is true while a move runs.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    /// <summary>
    /// Carries the data for one map destination and has no behavior besides PlayAnimation.
    /// </summary>
    [System.Serializable]
    internal class MovingElement
    {
        #region Serialize Variables
        [Space]
        [SerializeField]
        private Animator animator;

        [Space]
        [Header("Default Value")]
        [SerializeField]
        private Vector3 defaultStartPosition;

        [Space]
        [SerializeField]
        private Vector3 defaultStartScale;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishPosition;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishScale;

        [Space]
        [SerializeField]
        private float defaultTime = 1.0f;

        [Space]
        [SerializeField]
        private UnityEvent defaultStartMoveEvent;

        [Space]
        [SerializeField]
        private UnityEvent defaultFinishMoveEvent;
        #endregion

        #region Properties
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

        public Vector3 DefaultStartScale
        {
            get
            {
                return defaultStartScale;
            }

            set
            {
                defaultStartScale = value;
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

        public UnityEvent DefaultStartMoveEvent
        {
            get
            {
                return defaultStartMoveEvent;
            }

            set
            {
                defaultStartMoveEvent = value;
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
        #endregion

        /// <summary>
        /// Enables the Animator before playing the named state, so a disabled Animator still plays.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            Animator.enabled = true;
            Animator.Play(animationName);
        }
    }

    public class MovingToObjectOnMap : MonoBehaviour
    {
        private static MovingToObjectOnMap instance;

        #region Serialize Variables
        [Space]
        [SerializeField]
        private System.Collections.Generic.List<MovingElement> element;

        [Space]
        [SerializeField]
        private bool isMove;

        /// <summary>
        /// Index of the element last targeted through MoveToFinish or MoveToStart, which the
        /// MoveToLast methods reuse.
        /// </summary>
        [Space]
        [SerializeField]
        private int lastUsedIndex;
        #endregion

        #region Properties
        public static MovingToObjectOnMap Instance
        {
            get
            {
                return instance;
            }

            set
            {
                instance = value;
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

        public int LastUsedIndex
        {
            get
            {
                return lastUsedIndex;
            }

            set
            {
                lastUsedIndex = value;
            }
        }
        #endregion

        /// <summary>
        /// This move neither reads nor updates LastUsedIndex. Game.Instance.LastChoosedWorld is
        /// read again inside the callback when the move ends, so if it has changed meanwhile, the
        /// finish event of the newer element fires.
        /// </summary>
        public void MoveToLastChoosedWorld()
        {
            StopAllCoroutines();
            StartCoroutine(MoveToTarget(element[Game.Instance.LastChoosedWorld].DefaultFinishPosition, element[Game.Instance.LastChoosedWorld].DefaultTime, element[Game.Instance.LastChoosedWorld].DefaultFinishScale, delegate { element[Game.Instance.LastChoosedWorld].DefaultFinishMoveEvent.Invoke(); }));
        }

        public void MoveToLastFinish()
        {
            // The callback keeps the element moved to, whatever LastUsedIndex holds when the move ends.
            int index = LastUsedIndex;

            StopAllCoroutines();
            StartCoroutine(MoveToTarget(element[index].DefaultFinishPosition, element[index].DefaultTime, element[index].DefaultFinishScale, delegate { element[index].DefaultFinishMoveEvent.Invoke(); }));
        }

        /// <summary>
        /// Mirrors MoveToLastFinish but goes back to the element's start position and scale and
        /// fires its start event.
        /// </summary>
        public void MoveToLastStart()
        {
            int index = LastUsedIndex;

            StopAllCoroutines();
            StartCoroutine(MoveToTarget(element[index].DefaultStartPosition, element[index].DefaultTime, element[index].DefaultStartScale, delegate { element[index].DefaultStartMoveEvent.Invoke(); }));
        }

        /// <summary>
        /// Records the index before moving so that a later MoveToLastStart or MoveToLastFinish
        /// returns to the same element. An index outside the list throws after LastUsedIndex is set
        /// and the old move is stopped.
        /// </summary>
        public void MoveToFinish(int index)
        {
            LastUsedIndex = index;

            StopAllCoroutines();
            StartCoroutine(MoveToTarget(element[index].DefaultFinishPosition, element[index].DefaultTime, element[index].DefaultFinishScale, delegate { element[index].DefaultFinishMoveEvent.Invoke(); }));
        }

        public void MoveToStart(int index)
        {
            LastUsedIndex = index;

            StopAllCoroutines();
            StartCoroutine(MoveToTarget(element[index].DefaultStartPosition, element[index].DefaultTime, element[index].DefaultStartScale, delegate { element[index].DefaultStartMoveEvent.Invoke(); }));
        }

        /// <summary>
        /// Each move above stops the one still running first, so only the new move drives the object.
        /// </summary>
        public IEnumerator MoveToTarget(Vector3 targetPosition, float time, Vector3 finishScale, UnityAction finishMoveAction)
        {
            IsMove = true;

            // Start values are captured before the 0.15 s wait. Lerp clamps the fraction at 1, so
            // after time seconds the object sits exactly on the target and the loop exits. For
            // example, with time 2.0 the object is a quarter of the way there after 0.5 s.
            Vector3 tempBasePosition = gameObject.transform.localPosition;
            Vector3 tempBaseScale = gameObject.transform.localScale;
            float currentMoveTime = 0.0f;

            yield return new WaitForSeconds(0.15f);

            // If the object already sits on the target, the loop is skipped and the event fires
            // right after the wait.
            while (gameObject.transform.localPosition != targetPosition)
            {
                gameObject.transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                gameObject.transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            // Unlike MovingObject, this GameObject stays active after the move. IsMove is cleared
            // before the callback, so the event handler sees the move as finished.
            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction.Invoke();
            }
        }
    }
}
