/*
 * A level button on the map, reused across worlds. Its Id is the 1-based position within a world,
 * and the global level comes from Game.Instance.LastChoosedWorld. Initialize refreshes
 * availability, level number and stars from the current profile. RequestLoadLevel stores the
 * chosen level on the profile and loads the gameplay scene. On Start the button also reads this
 * position's level file in every world and records each level's resource ids, keyed by 0-based
 * world index.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Solitaire
{
    public class MapLevel : MonoBehaviour
    {
        /// <summary>
        /// The 1-based position within a world, shared by the same button in every world.
        /// </summary>
        [SerializeField] public int id;
        public int Id { get => id; set => id = value; }
        [Space, SerializeField] bool available;
        public bool Available { get => available; set => available = value; }
        [Space, Header("Components"), SerializeField] GameObject activeStateImageObject;
        public GameObject ActiveStateImageObject { get => activeStateImageObject; set => activeStateImageObject = value; }
        [Space, SerializeField] GameObject starsParentObject;
        public GameObject StarParentObject { get => starsParentObject; set => starsParentObject = value; }
        [SerializeField] List<GameObject> starsObjects;
        public List<GameObject> StarsObjects { get => starsObjects; set => starsObjects = value; }
        [Space, SerializeField] TMP_Text idLevelText;
        public TMP_Text IdLevelText { get => idLevelText; set => idLevelText = value; }
        /// <summary>
        /// Unity does not serialize dictionaries, so this is filled at runtime by
        /// InitializeResourcesIDsInLevel.
        /// </summary>
        [Space, SerializeField] Dictionary<int, List<int>> resourcesIDInLevel = new Dictionary<int, List<int>>();
        public Dictionary<int, List<int>> ResourcesIDInLevel { get => resourcesIDInLevel; set => resourcesIDInLevel = value; }
        bool resourcesIDInit;
        public bool ResourcesIDInit { get => resourcesIDInit; set => resourcesIDInit = value; }
        [SerializeField] Button levelButton;
        public Button LevelButton { get => levelButton; set => levelButton = value; }
        void Start()
        {
            InitializeResourcesIDsInLevel();
        }
        public void Initialize()
        {
            // Math.Max treats no chosen world (-1) as world 0; world 2 with 40 per world and Id 6
            // gives 86.
            int globalLevel = (Mathf.Max(Game.Instance.LastChoosedWorld, 0) * Game.Instance.LevelInWorldCount) + Id;
            // A level is available once the furthest unlocked level reaches its global number.
            Available = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= globalLevel;
            LevelButton.enabled = Available;
            // All stars are hidden first, so a button reused for another world does not keep stars
            // from the previous one.
            for(int i = 0; i < StarsObjects.Count; i++) StarsObjects[i].SetActive(false);
            if(Available)
            {
                ActiveStateImageObject.SetActive(true);
                if(ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel < globalLevel)
                {
                    IdLevelText.gameObject.SetActive(false);
                    StarParentObject.SetActive(false);
                }
                else
                {
                    if(ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= globalLevel)
                    {
                        IdLevelText.gameObject.SetActive(true);
                        IdLevelText.text = Id.ToString();
                        // StarsInLevels is 0-based, hence globalLevel - 1; its value must not exceed
                        // StarsObjects.Count.
                        if(ProfilesController.Instance.CurrentProfile.StarsInLevels[globalLevel - 1] > 0)
                        {
                            StarParentObject.SetActive(true);                   
                            for(int i = 0; i < ProfilesController.Instance.CurrentProfile.StarsInLevels[globalLevel - 1]; i++)
                            {
                                StarsObjects[i].SetActive(true);
                            }
                        }
                        else
                        {
                            StarParentObject.SetActive(false);
                        }
                    }
                    else
                    {
                        IdLevelText.gameObject.SetActive(false);
                        ActiveStateImageObject.SetActive(false);
                        StarParentObject.SetActive(false);
                    }
                }
            }
            else
            {
                IdLevelText.gameObject.SetActive(false);
                ActiveStateImageObject.SetActive(false);
                StarParentObject.SetActive(false);
            }
        }
        public void RequestLoadLevel()
        {
            if(Available)
            {
                AudioController.Instance.PlaySound(AudioKey.Click1);
                // Stores the 1-based global level number, so world 1 with Id 6 gives 46;
                // MapController.Start checks this value against LevelsRedirectToMap.
                ProfilesController.Instance.CurrentProfile.CurrentLevel = (Game.Instance.LastChoosedWorld * Game.Instance.LevelInWorldCount) + Id;
                ScenesController.LoadSceneAsync(Scenes.Gameplay);
            }
        }
        void InitializeResourcesIDsInLevel()
        {
            int levelInWorldCount = Game.Instance.LevelInWorldCount;
            XmlSerializer serializer = new XmlSerializer(typeof(GameplayLevel));
            // For each world i, this loads Resources/Levels/(count * i + Id), so Id 6 reads files
            // 6, 46, 86 and so on. A missing file makes textAsset null and throws.
            for(int i = 0; i < Game.Instance.MaximumLevel / Game.Instance.LevelInWorldCount; i++)
            {
                TextAsset textAsset = Resources.Load<TextAsset>("Levels/" + (levelInWorldCount * i + Id).ToString());
                StringReader reader = new StringReader(textAsset.ToString());
                GameplayLevel deserialized = (GameplayLevel)serializer.Deserialize(reader);
                // Lists are appended to, so a second run would duplicate each world's resource
                // ids.
                if(!ResourcesIDInLevel.ContainsKey(i))
                {
                    ResourcesIDInLevel.Add(i, new List<int>());  
                }
                for(int i2 = 0; i2 < deserialized.ResourcesIDInLevel.Count; i2++)
                {
                    ResourcesIDInLevel[i].Add(deserialized.ResourcesIDInLevel[i2]);
                }
            }
        }
        public void SetId(int value)
        {
            id = value;
        }
    }
}
