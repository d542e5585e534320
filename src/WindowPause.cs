/*
 * While enabled, the pause window marks a window as active on Game, pauses the music track and
 * blocks clicks on an open dialog page. It undoes all three when disabled.
 */
using UnityEngine;

namespace Solitaire
{
    public class WindowPause : Window
    {
        void OnEnable()
        {
            if(DialogsController.Instance != null && DialogsController.Instance.CurrentPage != null) DialogsController.Instance.IsClickAvailable = false;
            Game.Instance.AnyWindowActive = true;
            AudioController.Instance.PauseTrack();
        }
        void OnDisable()
        {
            if(DialogsController.Instance != null && DialogsController.Instance.CurrentPage != null) DialogsController.Instance.UnLockClick();
            Game.Instance.AnyWindowActive = false;
            AudioController.Instance.ResumeTrack();
        }
        void FixedUpdate()
        {
            // Set again on every fixed step, so the flag stays true while the window is enabled
            // even if other code clears it.
            Game.Instance.AnyWindowActive = true;
        }
        public void Destroy()
        {
            AudioController.Instance.ResumeTrack();
            Destroy (gameObject);
        }
    }
}
