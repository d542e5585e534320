/*
 * Builds the Title scene from code for the tests. It creates an inactive root holding the
 * TitleController and its four extra windows, an options object with its window, and menu buttons
 * wired to the controllers' methods. It also adds three localized texts, a logo with one sprite
 * per language, and a background with one sprite per world. TitleTests registers Build as the
 * Title scene builder and finds these objects by the names given here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The Title scene's objects as the scene holds them: the menu with its windows and buttons,
    /// the options window, localized texts, the logo and the background.
    /// </summary>
    public static class TitleScene
    {
        /// <summary>
        /// Logo sprites for "en" and "de", and one background per world.
        /// </summary>
        public static readonly Sprite[] Logos = { Art(1), Art(2) };
        public static readonly Sprite[] Backgrounds = { Art(10), Art(11), Art(12), Art(13), Art(14) };

        public static void Build()
        {
            GameObject root = Object("Title", null, false);
            GameObject extras = Object("Extras Window", root, false);
            GameObject stories = Object("Stories Window", root, false);
            GameObject wallpaper = Object("Wallpaper Window", root, false);
            GameObject minigames = Object("Minigames Window", root, false);
            // The four windows start inactive. TitleController receives them through these field
            // names, and the buttons below open and close each one.
            TitleController title = Add<TitleController>(root, "extraWindowObject", extras, "storysWindowObject", stories, "wallpaperWindowObject", wallpaper, "minigamesWindowObject", minigames);

            GameObject options = Object("Options", root);
            GameObject optionsWindow = Object("Options Window", options, false);
            OptionsController optionsController = Add<OptionsController>(options, "optionsWindowObject", optionsWindow);

            // Buttons sit under the window they act on: the Stories, Wallpaper and Minigames
            // openers live in the Extras window, and each Close button sits in the window it
            // closes.
            Button("Play", root, title.RequestPlay);
            Button("Awards", root, title.LoadAwards);
            Button("Extras", root, () => title.EnableExtrasWindow(true));
            Button("Options Button", root, () => title.EnableOptionsWindow(true));
            Button("Profiles", root, () => title.EnableProfilesWindow(true));
            Button("Exit", root, title.RequestExit);
            Button("Stories", extras, () => title.EnableStorysWindow(true));
            Button("Wallpaper", extras, () => title.EnableWallpaperWindow(true));
            Button("Minigames", extras, () => title.EnableMinigamesWindow(true));
            Button("Close Extras", extras, () => title.EnableExtrasWindow(false));
            Button("Close Stories", stories, () => title.EnableStorysWindow(false));
            Button("Close Wallpaper", wallpaper, () => title.EnableWallpaperWindow(false));
            Button("Close Minigames", minigames, () => title.EnableMinigamesWindow(false));
            Button("Close Options", optionsWindow, () => optionsController.EnableOptionsWindows(false));

            // The key argument is the localization key. Passing true for "toLower" yields the
            // upper-case "MEADOW" that the tests expect, and the unknown "title_missing_key" is
            // shown as its own text.
            Text("World Name", root, "world_1_name", false);
            Text("World Name Upper", root, "world_1_name", true);
            Text("Missing", root, "title_missing_key", false);

            GameObject logo = Object("Logo", root);
            List<LogoObject> logos = new List<LogoObject>();
            for (int i = 0; i < Logos.Length; i++)
            {
                LogoObject logoObject = new LogoObject();
                // The first logo is keyed "en" and the second "de". The German-language test
                // expects Logos[1] to be the one shown.
                Set(logoObject, "key", i == 0 ? "en" : "de");
                logoObject.Image = Logos[i];
                logos.Add(logoObject);
            }
            Add<LogoController>(logo, "logos", logos, "currentImage", Add<Image>(logo));

            GameObject background = Object("Background", root);
            Add<BackgroundController>(background, "bakcgroundImage", Add<Image>(background), "backgrounds", new List<Sprite>(Backgrounds));

            // The root is activated only after every component is filled in, so the controllers
            // wake up with their references already set.
            root.SetActive(true);
        }

        static void Text(string name, GameObject parent, string key, bool upper)
        {
            GameObject text = Object(name, parent);
            Add<LocalizationModule>(text, "key", key, "localizableText", Add<TextMeshProUGUI>(text), "toLower", upper);
        }

        /// <summary>
        /// Every sprite gets a square texture of its own size, so no two Title sprites are alike,
        /// and each has 100 pixels per unit. The logo test relies on this to tell a sprite loaded
        /// from file, at 10 pixels per unit, from these.
        /// </summary>
        static Sprite Art(int size)
        {
            return Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), Vector2.zero, 100f);
        }
    }
}
