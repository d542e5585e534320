/*
 * Shows a loading screen that persists across scenes, loads a scene in the background, and holds
 * its activation until a minimum wait has passed. Load starts the load with activation off and
 * sets Loading. Update counts TimeElapsed up to TimeAWait, then either schedules Activate once the
 * load is ready or starts a dot animation on the text. Activate fires AnimationEvent, lets the
 * scene activate and clears Loading, after which Load is accepted again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using TMPro;

namespace Solitaire
{
    public class LoadingScreen : MonoBehaviour
    {
        #region Variables
        private AsyncOperation asyncLoading;
        #endregion

        #region Serialize Variables
        [SerializeField]
        private float destroyTime = 0.25f;
        [SerializeField]
        private float timeAWait = 0.25f;

        private float timeElapsed;

        [Space]
        [SerializeField]
        private bool loading;

        [Space]
        [SerializeField]
        private GameObject loadingObject;

        [Space]
        [SerializeField]
        private TextMeshProUGUI loadingText;

        [Space]
        [SerializeField]
        private UnityEvent animationEvent;

        [Space]
        [SerializeField]
        private IEnumerator ie_loadingText;
        #endregion

        #region Properties
        public AsyncOperation AsyncLoading
        {
            get
            {
                return asyncLoading;
            }

            set
            {
                asyncLoading = value;
            }
        }

        public float DestroyTime
        {
            get
            {
                return destroyTime;
            }

            set
            {
                destroyTime = value;
            }
        }

        public float TimeAWait
        {
            get
            {
                return timeAWait;
            }

            set
            {
                timeAWait = value;
            }
        }

        public float TimeElapsed
        {
            get
            {
                return timeElapsed;
            }

            set
            {
                timeElapsed = value;
            }
        }

        public bool Loading
        {
            get
            {
                return loading;
            }

            set
            {
                loading = value;
            }
        }

        public GameObject LoadingObject
        {
            get
            {
                return loadingObject;
            }

            set
            {
                loadingObject = value;
            }
        }

        public TextMeshProUGUI LoadingText
        {
            get
            {
                return loadingText;
            }

            set
            {
                loadingText = value;
            }
        }

        public UnityEvent AnimationEvent
        {
            get
            {
                return animationEvent;
            }

            set
            {
                animationEvent = value;
            }
        }

        public IEnumerator IE_LoadingText
        {
            get
            {
                return ie_loadingText;
            }

            set
            {
                ie_loadingText = value;
            }
        }
        #endregion

        /// <summary>
        /// Registers itself with ScenesController and survives scene loads, so one screen serves
        /// every later Load and the sceneLoaded handler stays subscribed.
        /// </summary>
        private void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;

            ScenesController.LoadingScreen = this;

            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// With allowSceneActivation false, Unity stops an async load's progress at 0.9, so 0.9
        /// rather than 1 marks a scene that is loaded and waiting to activate.
        /// </summary>
        private void Update()
        {
            // Если решено, что сейчас будет произведена загрузка
            if (Loading)
            {
                // Если ожидание не закончилось
                if (TimeElapsed < TimeAWait)
                {
                    // То продолжаем отсчет ожидания
                    TimeElapsed += Time.deltaTime;
                }
                else
                {
                    // Когда ожидание закончилось и сцена полностью загрузилась
                    if (AsyncLoading.progress >= 0.9f)
                    {
                        // То выбрано ожидание для отключения загрузочного экрана
                        if (!IsInvoking("Activate"))
                        {
                            // IsInvoking keeps Update from queuing another Activate each frame
                            // while one is pending. Example: with TimeAWait and DestroyTime both
                            // 0.25 and a scene that is ready at once, Activate runs about 0.5 s
                            // after Load.
                            Invoke("Activate", DestroyTime);
                        }
                    }
                    else
                    {
                        // Когда ожидание закончилось, но сцена еще не готова
                        if (IE_LoadingText == null)
                        {
                            // IE_LoadingText serves as the running flag for the dot animation, and
                            // the coroutine clears it when it ends.
                            IE_LoadingText = ShowLoadingText();
                            StartCoroutine(IE_LoadingText);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each pass appends three dots 0.37 s apart and restores the text after a fourth wait,
        /// about 1.48 s per pass. isDone is checked only after the restore, so the text is hidden
        /// unchanged. isDone stays false until Activate allows activation.
        /// </summary>
        private IEnumerator ShowLoadingText()
        {
            string originalText = LoadingText.text;

            LoadingText.gameObject.SetActive(true);

            while (!AsyncLoading.isDone)
            {
                yield return new WaitForSeconds(0.37f);
                LoadingText.text += ".";

                yield return new WaitForSeconds(0.37f);
                LoadingText.text += ".";

                yield return new WaitForSeconds(0.37f);
                LoadingText.text += ".";

                yield return new WaitForSeconds(0.37f);
                LoadingText.text = originalText;
            }

            IE_LoadingText = null;
            LoadingText.gameObject.SetActive(false);
        }

        public void Load(string value = null)
        {
            // A Load call made while another load is in progress is ignored.
            if (!Loading)
            {
                Loading = true;

                LoadingObject.SetActive(true);

                // Activation is held here, and only Activate turns it back on.
                AsyncLoading = SceneManager.LoadSceneAsync(value);
                AsyncLoading.allowSceneActivation = false;

                // This is read while activation is still held, so it names the scene being left.
                ScenesController.LastActiveScene = ScenesController.GetActiveSceneName();
            }
        }

        /// <summary>
        /// Clearing Loading stops Update from scheduling Activate again, and resetting TimeElapsed
        /// makes the next Load wait the full TimeAWait.
        /// </summary>
        public void Activate()
        {
            AnimationEvent.Invoke();

            TimeElapsed = 0.0f;

            AsyncLoading.allowSceneActivation = true;
            Loading = false;
        }

        /// <summary>
        /// Runs after each scene load while this object lives and frees assets that are no longer
        /// referenced.
        /// </summary>
        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
