/*
 * A persistent singleton component that holds game-wide counts and cross-scene UI state and picks
 * the interface language at startup. Awake registers the instance and keeps it across scene loads.
 * Start then runs Initialize, which reads an XML config from a file near the data folder, or else
 * from a Resources text asset, and sets Language from its root element. Only after that does it
 * initialize the localizer, then audio, then splash screens. When the application loses focus, a
 * single pause window is created from Resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace Solitaire
{
    public class Game : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, and other components reach the game through Instance; a later Awake
        /// on another Game would replace it.
        /// </summary>
        static Game instance;
        public static Game Instance { get => instance; set => instance = value; }
        /// <summary>
        /// The pause window sets this to true while it is open and to false when it closes;
        /// MapController will not open the level holder while it is true unless a tutorial is
        /// active.
        /// </summary>
        [HideInInspector] bool anyWindowActive;
        public bool AnyWindowActive { get => anyWindowActive; set => anyWindowActive = value; }
        [Space, SerializeField] string language;
        public string Language { get => language; set => language = value; }
        /// <summary>
        /// Map code divides level numbers by this to get a world index, so it must not be zero;
        /// with 40, level 41 gives (41 - 1) / 40 = 1, the second world.
        /// </summary>
        [Space, SerializeField] int levelInWorldCount = 40;
        public int LevelInWorldCount { get => levelInWorldCount; set => levelInWorldCount = value; }
        [Space, SerializeField] int maxProfileCount = 4;
        public int MaxProfileCount { get => maxProfileCount; set => maxProfileCount = value; }
        [Space, SerializeField] int minimalLevel = 1;
        public int MinimalLevel { get => minimalLevel; private set => minimalLevel = value; }
        /// <summary>
        /// MaximumLevel divided by LevelInWorldCount gives the world count that map loops use, 200
        /// / 40 = 5 with the defaults.
        /// </summary>
        [SerializeField] int maximumLevel = 200;
        public int MaximumLevel { get => maximumLevel; private set => maximumLevel = value; }
        [Space, SerializeField] int objectivesCount = 40;
        public int ObjectivesCount { get => objectivesCount; private set => objectivesCount = value; }
        [Space, SerializeField] int skillsCount = 4;
        public int SkillsCount { get => skillsCount; set => skillsCount = value; }
        [Space, SerializeField] int itemsCount = 5;
        public int ItemsCount { get => itemsCount; set => itemsCount = value; }
        [Space, SerializeField] List<TrophyData> trophiesData;
        public List<TrophyData> TrophiesData { get => trophiesData; set => trophiesData = value; }
        [Space, SerializeField] int comicsCount = 3;
        public int ComicsCount { get => comicsCount; set => comicsCount = value; }
        [Space, SerializeField] int dialogsCount = 12;
        public int DialogsCount { get => dialogsCount; set => dialogsCount = value; }
        [Space, HideInInspector] int currentBackSelect;
        public int CurrentBackSelect { get => currentBackSelect; set => currentBackSelect = value; }
        [Space, HideInInspector] bool openMinigamesSelect;
        public bool OpenMinigamesSelect { get => openMinigamesSelect; set => openMinigamesSelect = value; }
        [Space, HideInInspector] bool openExtrasSelect;
        public bool OpenExtrasSelect { get => openExtrasSelect; set => openExtrasSelect = value; }
        /// <summary>
        /// -1 means no world is chosen; MapController sets it when a world opens and resets it to
        /// -1 on closing the holder or returning to the title.
        /// </summary>
        [Space, HideInInspector] int lastChoosedWorld = -1;
        public int LastChoosedWorld { get => lastChoosedWorld; set => lastChoosedWorld = value; }
        /// <summary>
        /// Null until the first focus loss; once WindowPause destroys the object, Unity's null
        /// comparison lets a new one be created.
        /// </summary>
        [Space, HideInInspector] GameObject pauseWindow;
        public GameObject PauseWindow { get => pauseWindow; set => pauseWindow = value; }

        void Awake()
        {
            // Set in Awake so that Start methods of other components can already use
            // Game.Instance.
            Instance = this;
            // Kept across scene loads so configuration and LastChoosedWorld survive moving between
            // map and gameplay scenes.
            DontDestroyOnLoad(gameObject);
        }
        void Start()
        {
            Initialize();
        }
        void OnApplicationFocus(bool value)
        {
            // Reacts only to losing focus, and the null check stops repeated focus losses from
            // stacking pause windows.
            if(!value)
                if(PauseWindow == null) PauseWindow = (GameObject)Instantiate(Resources.Load("Pause Window"));
        }
        public void Initialize()
        {
            XmlDocument doc = new XmlDocument();
            
            // If neither candidate file exists this default stays, Load throws, and the Resources
            // fallback below is used.
            string path = Application.dataPath + "/Resources/Game.xml";

            if(File.Exists(Application.dataPath + "/Resources/Game.xml"))
            {
                path = Application.dataPath + "/Resources/Game.xml";
            }
            else
            {
                // The second candidate is a Data/Resources folder one level above the data folder.
                if(File.Exists(Application.dataPath + "/../Data/Resources/Game.xml"))
                {
                    path = Application.dataPath + "/../Data/Resources/Game.xml";
                }
            }
            
            // Any load failure, from a missing file or bad XML, falls back to the "Game" text
            // asset; if that is missing too, Resources.Load yields null and the exception leaves
            // Initialize before localization and audio are set up.
            try
            {
                doc.Load(path);
            }
            catch
            {
                TextAsset text = (TextAsset) Resources.Load("Game");
                doc.LoadXml(text.text);
            }

            // The first child node is cast to an element, so the document must begin directly with
            // its root element and no declaration or comment node.
            XmlElement element = (XmlElement) doc.FirstChild;

            // If autoLocalization is absent or not a boolean string, Convert.ToBoolean throws and
            // the explicit language attribute is used instead.
            try
            {
                if(Convert.ToBoolean(element.GetAttribute("autoLocalization")))
                {
                    // Maps the system language to the game's codes: a German system gives "de",
                    // Portuguese gives "br", and any unlisted language gives "en".
                    if(Application.systemLanguage == SystemLanguage.Russian) 
                    {
                        Language = "ru";
                    }
                    else
                    {
                        if(Application.systemLanguage == SystemLanguage.German) 
                        {
                            Language = "de";    
                        }
                        else
                        {
                            if(Application.systemLanguage == SystemLanguage.Czech) 
                            {
                                Language = "cz";    
                            }
                            else
                            {
                                if(Application.systemLanguage == SystemLanguage.French) 
                                {
                                    Language = "fr";    
                                }
                                else
                                {
                                    if(Application.systemLanguage == SystemLanguage.Spanish) 
                                    {
                                        Language = "sp";    
                                    }
                                    else
                                    {
                                        if(Application.systemLanguage == SystemLanguage.Italian) 
                                        {
                                            Language = "it";    
                                        }
                                        else
                                        {
                                            if(Application.systemLanguage == SystemLanguage.Dutch) 
                                            {
                                                Language = "du";    
                                            }
                                            else
                                            {
                                                if(Application.systemLanguage == SystemLanguage.Portuguese) 
                                                {
                                                    Language = "br";   
                                                }
                                                else Language = "en";
                                            }
                                        }
                                    }
                                }
                            }  
                        }  
                    }   
                }
                else
                {
                    // With autoLocalization false, the attribute is used as is; a missing
                    // attribute gives an empty string.
                    Language = element.GetAttribute("language");
                }
            }
            catch
            {
                Language = element.GetAttribute("language");
            }

            // Runs only once Language is final; the audio and splash screen singletons must
            // already have their Instance set when this Start runs.
            Localizator.Initialize();

            AudioController.Instance.Initialize();
            SplashScreensController.Instance.Initialize();
        }
    }
}
