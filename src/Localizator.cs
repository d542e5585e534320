/*
 * A static localization table. Initialize loads strings.xml for Game.Instance.Language, falling
 * back to the bundled en resource, and fills a key-to-text dictionary from its Row elements.
 * GetText returns the entry or the key itself, and GetRegexText replaces a marker inside the
 * looked-up text. Initialize also sets the game window's title through user32 calls.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Runtime.InteropServices;

using UnityEngine;

namespace Solitaire
{
    public class Localizator
    {
        private static Dictionary<string, string> text = new Dictionary<string, string>();

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        private static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(System.IntPtr hwnd, string lpString);

        public static Dictionary<string, string> Text
        {
            get { return text; }
            set { text = value; }
        }

        public static void Initialize()
        {
            // Replacing the dictionary means that a repeated Initialize drops the strings of the
            // previous language.
            Text = new Dictionary<string, string>();

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            // Any load failure, such as no file for this language, falls back to the en resource
            // text.
            try
            {
                xmlDocument.Load(Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/strings.xml");
            }
            catch 
            {
                TextAsset textAsset = (TextAsset)Resources.Load("Localization/en/strings");
                xmlDocument.LoadXml(textAsset.text);
            }

            XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName("Row");
            for (int iNode = 0; iNode < xmlNodeList.Count; iNode++)
            {
                // The key is the text in the first child of the row's first child, and the value
                // is read from the last child's first child. Empty and duplicate keys are skipped,
                // so the first occurrence wins.
                string key = xmlNodeList[iNode].FirstChild.FirstChild.InnerText;
                if(!Text.ContainsKey(key) && key.Length >= 1)
                {
                    Text.Add(key, xmlNodeList[iNode].LastChild.FirstChild.InnerText);
                }
            }

            // Finds the window whose title equals the product name and renames it to the
            // windowname_pc string.
            SetWindowText(FindWindow(null, Application.productName), GetText("windowname_pc"));
        }

        public static string GetText(string key)
        {
            if (Text.ContainsKey(key))
            {
                return Text[key];
            }

            return key;
        }

        public static string GetRegexText(string key, string symbol, string replace)
        {
            // The symbol goes into the pattern unescaped, and one optional following dot is
            // replaced along with it. For example, text "Level %n." with symbol "%n" and replace
            // "5" gives "Level 5".
            return Regex.Replace(GetText(key), "(" + symbol + @"\.?)", replace);
        }
    }
}
