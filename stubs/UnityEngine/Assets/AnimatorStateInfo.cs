// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo (the state's name only).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        /// <summary>True for the state's name or its "Base Layer." path.</summary>
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }
    }
}
