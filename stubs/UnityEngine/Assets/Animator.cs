// Stand-in for the Unity engine: UnityEngine.Animator (animates nothing; keeps the state last played).
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] private string currentState;

        /// <summary>As in Unity, a disabled or inactive animator ignores Play.</summary>
        public void Play(string stateName)
        {
            if (isActiveAndEnabled)
            {
                currentState = stateName;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(currentState);
        }
    }
}
