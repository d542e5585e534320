/*
 * Serializable description of one dialog step: background sprite and tint, an animator state to
 * play, a localization key, click timing and whether the skip button shows.
 * DialogsController.ShowStep reads every field.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class DialogStep
    {
        [Space(7)]
        [SerializeField] private Sprite stepBackgroundSprite;
        [SerializeField] private Color stepColor;
        [Space(7)]
        [SerializeField] private DialogAnimations animation;
        [Space(7)]
        [SerializeField] private string textKey;
        [Space(7)]
        [SerializeField] private int lockClickTime;
        [SerializeField] private int autoClickTime;
        [Space(7)]
        [SerializeField] private bool availableSkipButton;

        public Sprite StepBackgroundSprite { get => stepBackgroundSprite; set => stepBackgroundSprite = value; }
        public Color StepColor { get => stepColor; set => stepColor = value; }
        public DialogAnimations Animation { get => animation; set => animation = value; }
        public string TextKey { get => textKey; set => textKey = value; }
        public int LockClickTime { get => lockClickTime; set => lockClickTime = value; }
        public int AutoClickTime { get => autoClickTime; set => autoClickTime = value; }
        public bool AvailableSkipButton { get => availableSkipButton; set => availableSkipButton = value; }

        /// <summary>
        /// Sprite and colour are not set here, so a step built this way has no sprite and a fully
        /// transparent colour, with all components zero.
        /// </summary>
        public DialogStep(DialogAnimations animation, string textKey, int lockClickTime, int autoClickTime, bool availableSkipButton)
        {
            Animation = animation;
            TextKey = textKey;
            LockClickTime = lockClickTime;
            AutoClickTime = autoClickTime;
            AvailableSkipButton = availableSkipButton;
        }
    }
}
