using UnityEngine;
using System.Collections;

namespace Solitaire
{
    /// <summary>
    /// This class control window of trophy window
    /// </summary>
    public class TrophyWindow : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains trophy script object
        /// </summary>
        [SerializeField]
        private Trophy trophy = null;

        /// <summary>
        /// This property contains animator object
        /// </summary>
        [Space]
        [SerializeField]
        private Animator animator = null;

        /// <summary>
        /// Get-set accessor for <see cref="trophy"/>
        /// </summary>
        public Trophy Trophy
        {
            get
            {
                return trophy;
            }
            set
            {
                trophy = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="animator"/>
        /// </summary>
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
        #endregion

        /// <summary>
        /// This function enable window
        /// </summary>
        public void Enable(TrophiesTypes type)
        {
            // Initialize trophy
            Trophy.Type = type;
            Trophy.Initialize();

            // Set active
            gameObject.SetActive(true);

            // Play enable state
            Animator.Play("Enable");

            // Start coroutine of auto disable
            StartCoroutine(AutoDisable());
        }

        /// <summary>
        /// IEnumarator "AutoDisabe"
        /// </summary>
        private IEnumerator AutoDisable()
        {
            // Wait 5 seconds
            yield return new WaitForSeconds(5f);

            // Disable window state
            Animator.Play("Disable");
        }

        /// <summary>
        /// This function "Requset" to disable window
        /// </summary>
        public void RequstDisable()
        {
            // Stop all coroutines
            StopAllCoroutines();

            // Disable window state
            Animator.Play("Disable");
        }

        /// <summary>
        /// This function disable window
        /// </summary>
        public void Disable()
        {
            // Set active flase
            gameObject.SetActive(false);
        }
    }
}
