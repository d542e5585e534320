/*
 * Exposes the Camera on this GameObject. Awake fills CurrentCamera from the same GameObject,
 * replacing any inspector value, so it is only reliable after Awake has run.
 */
using UnityEngine;

namespace Solitaire
{
    public class MainCameraController : MonoBehaviour
    {
        #region Serialize Variables
        [SerializeField]
        private Camera currentCamera;
        #endregion

        #region Properties
        public Camera CurrentCamera
        {
            get
            {
                return currentCamera;
            }

            private set
            {
                currentCamera = value;
            }
        }
        #endregion

        private void Awake()
        {
            CurrentCamera = gameObject.GetComponent<Camera>();
        }
    }
}
