/*
 * Builds two test scenes in code and exposes their buttons and trophies through static fields so
 * tests can press them and inspect state. Build must run before Back or Trophies are read, and
 * Windows before CloseWindow is read.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The Trophies scene (TrophiesController with its Back button and the 12 trophies) and the
    /// persistent trophy pop-up, whose "Disable" animation ends with its event 0: show the next one.
    /// </summary>
    public static class TrophiesScene
    {
        public static Button Back, CloseWindow;
        public static List<Trophy> Trophies;

        public static void Build()
        {
            // The root starts inactive and is switched on only at the end, once the controller,
            // button and all trophies exist.
            GameObject root = Object("Trophies", null, false);
            TrophiesController controller = Add<TrophiesController>(root);
            Back = Add<Button>(Object("Back", root));
            EngineHost.Wire(Back.onClick, controller.LoadLastScene);
            Trophies = new List<Trophy>();
            // Types run from 1 to 12, so "Trophy 5" gets (TrophiesTypes)5 and value 0 is never
            // used.
            for (int i = 1; i <= 12; i++)
            {
                Trophies.Add(Trophy(Object("Trophy " + i, root), (TrophiesTypes)i));
            }
            root.SetActive(true);
        }

        public static TrophiesWindowsController Windows()
        {
            GameObject root = Object("TrophiesWindowsController", null, false);
            GameObject window = Object("Trophy Window", root, false);
            TrophiesWindowsController controller = Add<TrophiesWindowsController>(root);
            // The pop-up's own trophy starts as TrophiesType1.
            TrophyWindow trophyWindow = Add<TrophyWindow>(window, "trophy", Trophy(window, TrophiesTypes.TrophiesType1), "animator", Add<Animator>(window));
            CustomEvent disabled = new CustomEvent { Name = "Disabled", MainEvent = new UnityEvent() };
            EngineHost.Wire(disabled.MainEvent, controller.ShowNextTrophy);
            // The event list holds only "Disabled", so it sits at index 0, the event the Disable
            // animation fires to call ShowNextTrophy.
            Add<AnimationEvents>(window, "events", new List<CustomEvent> { disabled });
            CloseWindow = Add<Button>(Object("Close", window));
            // Closing the window only requests the disable; the next trophy appears once the
            // animation's event fires.
            EngineHost.Wire(CloseWindow.onClick, trophyWindow.RequstDisable);
            Add<TrophiesWindowsController>(root, "trophyWindow", trophyWindow);
            root.SetActive(true);
            return controller;
        }

        /// <summary>
        /// Every trophy gets its own image, lock object, name and description children under the
        /// given parent.
        /// </summary>
        static Trophy Trophy(GameObject parent, TrophiesTypes type)
        {
            return Add<Trophy>(parent, "type", type, "mainImage", Add<Image>(Object("Image", parent)), "lockImageObject", Object("Lock", parent),
                "nameText", Add<TextMeshProUGUI>(Object("Name", parent)), "discriptionText", Add<TextMeshProUGUI>(Object("Description", parent)));
        }
    }
}
