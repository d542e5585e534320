/*
 * On Start, loads the XML levels "Levels/1" to "Levels/200" from Resources and deserializes each
 * one as GameplayLevel. It logs the levels with no temp effects and those with resources. A
 * missing asset makes ToString throw, which stops the loop.
 */
using Solitaire;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class WorkshopController : MonoBehaviour
{
    private void Start()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(GameplayLevel));

        StringReader reader;

        for (int i = 0; i < 200; i++)
        {
            reader = new StringReader(Resources.Load<TextAsset>("Levels/" + (i + 1)).ToString());

            GameplayLevel level = (GameplayLevel)serializer.Deserialize(reader);

            if (level.TempEffectsIDInLevel.Count == 0)
            {
                Debug.Log("Level " + (i + 1) + " haven't temp effects");
            }
            if (level.ResourcesIDInLevel.Count > 0)
            {
                Debug.Log("Level " + (i + 1) + " have resources");
            }
        }
    }
}
